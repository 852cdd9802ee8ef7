/*
 * Wraps one HttpClient per instance with a 30-second timeout, a cancellation source and a
 * dictionary of headers that is copied onto the client before every request. Each send passes the
 * url through DALTAVO.Conf.Route, awaits the response, and converts it into an HttpClientResult.
 * On a non-success status, that result's Message comes from the server's error body or else from a
 * status-to-text table. HttpClientResult.Parse then deserializes the body as JSON.
 * WebServiceWraper adds Authorization, 200/401 handling and a login reset on top, but its Obsolete
 * error flag means no code can compile against it.
 */
using System;
using System.Net.Http;
using System.Threading;
using System.Collections.Generic;
using System.Net;
using Newtonsoft.Json;
using System.Threading.Tasks;
using System.IO;
using Xamarin.Forms;

namespace CoreLibrary.Network
{

    public class HttpClientAsync : IDisposable
    {
        readonly string _currentUrl = string.Empty;
        readonly double _timeout = 30; //30 วินาที
        /// <summary>
        /// Either created here or handed in by the caller. Cancel acts on it, so a shared source
        /// cancels every client that holds it.
        /// </summary>
        private CancellationTokenSource _cancellationSource;
        private HttpClient _client;
        /// <summary>
        /// Only the ten statuses added in Initialization have text. Lookups for any other status
        /// throw, and HttpResponseMessageParser handles that.
        /// </summary>
        private Dictionary<HttpStatusCode, string> _httpStatus;
        /// <summary>
        /// Copied onto the client before each request. Removing an entry here later does not take
        /// the header off the client, since the copy loop only touches names still present in this
        /// dictionary.
        /// </summary>
        public Dictionary<string, string> DefaultRequestHeaders { get; set; }
        public HttpClientAsync()
        {
            Initialization();
            _cancellationSource = new CancellationTokenSource();
        }
        /// <summary>
        /// Lets the caller cancel pending requests through its own source without holding this
        /// object.
        /// </summary>
        public HttpClientAsync(CancellationTokenSource cancellationTokenSource)
        {
            Initialization();
            _cancellationSource = cancellationTokenSource;
        }

        private void Initialization()
        {
            _client = new HttpClient();
            // HttpClient refuses a Timeout change once it has sent a request. This applies to
            // SetTimeout too, so it must be called before the first request.
            _client.Timeout = TimeSpan.FromSeconds(_timeout);
            _httpStatus = new Dictionary<HttpStatusCode, string>();
            DefaultRequestHeaders = new Dictionary<string, string>();
            //uri status
            _httpStatus.Add(HttpStatusCode.NoContent, "ไม่มีข้อมูลตอบกลับ กรุณาลองใหม่อีกครั้ง");
            _httpStatus.Add(HttpStatusCode.BadRequest, "ข้อมูลผิดพลาด กรุณาตรวจสอบข้อมูลอีกครั้ง");
            _httpStatus.Add(HttpStatusCode.Conflict, "พบรายการซ้ำในระบบ กรุณาตรวจสอบข้อมูลอีกครั้ง");
            _httpStatus.Add(HttpStatusCode.InternalServerError, "ไม่สามารถทำรายการได้ กรุณาตรวจสอบข้อมูลและลองใหม่อีกครั้ง");
            _httpStatus.Add(HttpStatusCode.NotFound, "ไม่พบหน้านี้ กรุณาติดต่อผู้ดูแลระบบ");
            _httpStatus.Add(HttpStatusCode.Unauthorized, "การเข้าถึงไม่ได้รับอนุญาต กรุณาเข้าสู่ระบบอีกครั้ง");
            _httpStatus.Add(HttpStatusCode.RequestTimeout, "การเชื่อมต่อเชิฟเวอร์หมดเวลา(Request Timeout) กรุณาลองใหม่อีกครั้ง");
            _httpStatus.Add(HttpStatusCode.GatewayTimeout, "การตอบกลับหมดเวลา(Gateway Timeout) กรุณาลองใหม่อีกครั้ง");
            _httpStatus.Add(HttpStatusCode.BadGateway, "ระบบขัดข้อง กรุณาติดต่อผู้ดูแลระบบ");
            _httpStatus.Add(HttpStatusCode.ServiceUnavailable, "ไม่พบบริการ กรุณาติดต่อผู้ดูแลระบบ");
        }

        public void SetTimeout(double secounds)
        {
            _client.Timeout = TimeSpan.FromSeconds(secounds);
        }

        /// <summary>
        /// On failure the message is chosen in this order: the body's ExceptionMessage if
        /// non-empty, else the table text for the status, else a generic text when the status is
        /// not in the table. For example, a 404 with an empty body gets the NotFound text, and a
        /// 403 with an empty body gets the generic text. Any status whose body carries an
        /// ExceptionMessage keeps the server's words. On success Message stays empty.
        /// </summary>
        private async Task<HttpClientResult> HttpResponseMessageParser(HttpResponseMessage httpResponseMessage)
        {
            var result = new HttpClientResult()
            {
                IsSuccessStatusCode = httpResponseMessage.IsSuccessStatusCode,
                Content = httpResponseMessage.Content,
                ReasonPhrase = httpResponseMessage.ReasonPhrase,
                StatusCode = httpResponseMessage.StatusCode
            };

            if (!result.IsSuccessStatusCode)
            {
                // Parse returns default for an empty or non-JSON body, hence the null-conditional
                // access.
                var exceptionResult = await result.Parse<DALTAVO.CommonLibrary.Network.HttpExceptionResult>();
                var exceptionMessage = exceptionResult?.ExceptionMessage;
                try
                {
                    if(string.IsNullOrEmpty(exceptionMessage))
                    {
                        // The indexer throws KeyNotFoundException for an unmapped status, and the
                        // catch below supplies the fallback text.
                        result.Message = _httpStatus[httpResponseMessage.StatusCode];
                    }
                    else
                    {
                        result.Message = exceptionMessage;
                    }
                }
                catch
                {
                    if (string.IsNullOrEmpty(exceptionMessage))
                    {
                        result.Message = "ไม่สามารถทำรายการได้ กรุณาติดต่อผู้ดูแลระบบ";
                    }
                    else
                    {
                        result.Message = exceptionMessage;
                    }
                }
            }

            return result;
        }

        public async Task<HttpClientResult> GetAsync(string url)
        {
            HttpClientResult result = new HttpClientResult();
            foreach (var header in DefaultRequestHeaders)
            {
                // Headers are set on every call to the reused HttpClient, replacing any earlier
                // value of the same name.
                _client.DefaultRequestHeaders.Remove(header.Key);
                _client.DefaultRequestHeaders.Add(header.Key, header.Value);
            }

            // Only a response that actually arrives becomes a result. A timeout, a cancel or a
            // network failure surfaces as an exception from this await instead.
            var httpResult = await _client.GetAsync(DALTAVO.Conf.Route(url), _cancellationSource.Token);
            return await HttpResponseMessageParser(httpResult);
        }

        public async Task<HttpClientResult> PostAsync(string url)
        {
            foreach (var header in DefaultRequestHeaders)
            {
                // The remove step is needed because HttpHeaders.Add appends another value to an
                // existing name rather than overwriting it.
                _client.DefaultRequestHeaders.Remove(header.Key);
                _client.DefaultRequestHeaders.Add(header.Key, header.Value);
            }

            // Sends the POST with no body.
            var httpResult = await _client.PostAsync(DALTAVO.Conf.Route(url), null, _cancellationSource.Token);
            return await HttpResponseMessageParser(httpResult);
        }

        public async Task<HttpClientResult> PostAsync<T>(string url, T content)
        {
            HttpClientResult result = new HttpClientResult();
            StringContent httpContent = null;

            foreach (var header in DefaultRequestHeaders)
            {
                _client.DefaultRequestHeaders.Remove(header.Key);
                _client.DefaultRequestHeaders.Add(header.Key, header.Value);
            }
            // Serialized with Json.NET default settings into a UTF-8 application/json body.
            httpContent = new StringContent(JsonConvert.SerializeObject(content), System.Text.Encoding.UTF8, "application/json");
            var httpResult = await _client.PostAsync(DALTAVO.Conf.Route(url), httpContent, _cancellationSource.Token);
            return await HttpResponseMessageParser(httpResult);
        }

        public async Task<HttpClientResult> PostAsync(string url, StringContent content)
        {
            foreach (var header in DefaultRequestHeaders)
            {
                _client.DefaultRequestHeaders.Remove(header.Key);
                _client.DefaultRequestHeaders.Add(header.Key, header.Value);
            }
            // The content is sent exactly as given, with no serialization.
            var httpResult = await _client.PostAsync(DALTAVO.Conf.Route(url), content, _cancellationSource.Token);
            return await HttpResponseMessageParser(httpResult);
        }

        public async Task<HttpClientResult> PostAsync(string url, MultipartFormDataContent content)
        {
            foreach (var header in DefaultRequestHeaders)
            {
                _client.DefaultRequestHeaders.Remove(header.Key);
                _client.DefaultRequestHeaders.Add(header.Key, header.Value);
            }

            var httpResult = await _client.PostAsync(DALTAVO.Conf.Route(url), content, _cancellationSource.Token);
            return await HttpResponseMessageParser(httpResult);
        }

        public async Task<HttpClientResult> PutAsync<T>(string url, T content)
        {
            HttpClientResult result = new HttpClientResult();
            foreach (var header in DefaultRequestHeaders)
            {
                _client.DefaultRequestHeaders.Remove(header.Key);
                _client.DefaultRequestHeaders.Add(header.Key, header.Value);
            }
            var httpContent = new StringContent(JsonConvert.SerializeObject(content), System.Text.Encoding.UTF8, "application/json");
            // Same JSON serialization as the generic PostAsync, sent with the PUT verb.
            var httpResult = await _client.PutAsync(DALTAVO.Conf.Route(url), httpContent, _cancellationSource.Token);
            return await HttpResponseMessageParser(httpResult);
        }

        public async Task<HttpClientResult> PutAsync(string url, HttpContent httpContent)
        {
            HttpClientResult result = new HttpClientResult();
            foreach (var header in DefaultRequestHeaders)
            {
                _client.DefaultRequestHeaders.Remove(header.Key);
                _client.DefaultRequestHeaders.Add(header.Key, header.Value);
            }
            var httpResult = await _client.PutAsync(DALTAVO.Conf.Route(url), httpContent, _cancellationSource.Token);
            return await HttpResponseMessageParser(httpResult);
        }

        public async Task<HttpClientResult> DeleteAsync(string url)
        {
            HttpClientResult result = new HttpClientResult();
            foreach (var header in DefaultRequestHeaders)
            {
                _client.DefaultRequestHeaders.Remove(header.Key);
                _client.DefaultRequestHeaders.Add(header.Key, header.Value);
            }
            // Sends no body. The url goes through the same routing as every other verb.
            var httpResult = await _client.DeleteAsync(DALTAVO.Conf.Route(url), _cancellationSource.Token);
            return await HttpResponseMessageParser(httpResult);
        }

        /// <summary>
        /// Each source becomes a part named File, and only the final name segment of FileName is
        /// kept. The streams are read when the request is sent, so they must stay open until the
        /// await completes. An empty list still posts an empty multipart body.
        /// </summary>
        public async Task<HttpClientResult> UploadFileAsync(string url, List<UploadSource> uploadSources)
        {
            var postFile = new MultipartFormDataContent();
            foreach (var content in uploadSources)
            {
                var fileName = Path.GetFileName(content.FileName);
                var streamContent = new StreamContent(content.FileStream);
                postFile.Add(streamContent, "File", fileName);
            }
            return await PostAsync(url, postFile);
        }

        public void Cancel()
        {
            // A cancelled source stays cancelled, so every later request on this instance fails at
            // once with a cancellation exception.
            _cancellationSource.Cancel();
        }

        /// <summary>
        /// Disposes only the HttpClient and leaves the cancellation source to its owner.
        /// </summary>
        public void Dispose()
        {
            if (_client != null)
            {
                _client.Dispose();
            }
        }
    }

    /// <summary>
    /// Carries the response's status, reason and content plus the user-facing Message. The
    /// IsSuccessStatusCode below hides the read-only base property so the parser can copy the value
    /// in.
    /// </summary>
    public class HttpClientResult : HttpResponseMessage
    {


        public bool IsSuccessStatusCode { get; set; }

        /// <summary>
        /// Reads the whole body as a string. An empty body and JSON that cannot be deserialized
        /// into T both give default(T), for example null for a class or 0 for int, rather than an
        /// exception.
        /// </summary>
        public async Task<T> Parse<T>()
        {
            var tcs = new TaskCompletionSource<T>();
            var json = await Content.ReadAsStringAsync();
            if (string.IsNullOrEmpty(json))
            {
                tcs.SetResult(default(T));
            }
            else
            {
                try
                {
                    var data = JsonConvert.DeserializeObject<T>(json);
                    tcs.SetResult(data);
                }
                catch
                {
                    tcs.SetResult(default(T));
                }
            }
            return await tcs.Task;
        }

        public string Message { get; set; } = string.Empty;
    }

    /// <summary>
    /// Message yields ExceptionMessage whenever that is set and falls back to the plain message
    /// otherwise.
    /// </summary>
    internal class HttpErrorResult
    {

        private string _message;
        private string _exceptionMessage;
        public string Message
        {
            get
            {
                return _exceptionMessage ?? _message;
            }
            set { _message = value; }
        }

        public string ExceptionMessage
        {
            get
            {
                return _exceptionMessage;
            }
            set
            {
                _exceptionMessage = value;
            }
        }
    }

    public class UploadSource
    {
        public Stream FileStream { get; set; }
        public string FileName { get; set; }
    }

    /// <summary>
    /// The true flag turns any reference to this class into a compile error.
    /// </summary>
    [Obsolete("Use HttpClientSingleton instead.", true)]
    public class WebServiceWraper : IDisposable
    {
        public void Dispose()
        {
        }

        /// <summary>
        /// Only 200 counts as success. Other 2xx codes such as 201 or 204 reach the throw branch,
        /// whose Message is empty because the parser fills it only for failures.
        /// </summary>
        public async Task<T> GetAsync<T>(string url)
        {
			var tcs = new TaskCompletionSource<T>();
			// A fresh client per call, carrying App.Token as it stands at call time.
			var http = new HttpClientAsync
			{ DefaultRequestHeaders = { {"Authorization", DALTAVO.App.Token}}
			};
			var response = await http.GetAsync(url);
			if (response.StatusCode == HttpStatusCode.OK) {
				var result = await response.Parse<T>();
				tcs.SetResult(result);
			} else if (response.StatusCode == HttpStatusCode.Unauthorized) {
				// On 401 the login reset starts and the awaiting caller receives the default value.
				GotoLogin(response.Message);
				tcs.SetResult(default(T));
			} else {
				throw new Exception(response.Message);
			}
			return await tcs.Task;
		}

        public async Task<T> PostAsync<T>(string url)
        {
			var tcs = new TaskCompletionSource<T>();
			var http = new HttpClientAsync
			{ DefaultRequestHeaders = { {"Authorization", DALTAVO.App.Token}}
			};
			var response = await http.PostAsync(url);
			if (response.StatusCode == HttpStatusCode.OK) {
				var result = await response.Parse<T>();
				tcs.SetResult(result);
			} else if (response.StatusCode == HttpStatusCode.Unauthorized) {
				GotoLogin(response.Message);
				tcs.SetResult(default(T));
			} else {
				throw new Exception(response.Message);
			}
			return await tcs.Task;
		}
		public async Task<T> PostJsonAsync<T>(string url, string json)
		{
			var tcs = new TaskCompletionSource<T>();
			var http = new HttpClientAsync();
			// The caller's json string is sent unchanged, with no serialization.
			http.DefaultRequestHeaders.Add("Authorization", DALTAVO.App.Token);
			var content = new StringContent(json, System.Text.Encoding.UTF8, "application/json");
			var response = await http.PostAsync(url, content);
			if (response.StatusCode == HttpStatusCode.OK) {
				var result = await response.Parse<T>();
				tcs.SetResult(result);
			} else if (response.StatusCode == HttpStatusCode.Unauthorized) {
				GotoLogin(response.Message);
				tcs.SetResult(default(T));
			} else {
				throw new Exception(response.Message);
			}
			return await tcs.Task;
		}

        /// <summary>
        /// Being async void, this returns before its work finishes, so the caller's default result
        /// is set before the pop and the error display complete. It pops to root when either stack
        /// holds pages, then shows message centred in the working indicator.
        /// </summary>
        private async void GotoLogin(string message)
        {
			if (Application.Current.MainPage.Navigation.NavigationStack.Count > 0 || Application.Current.MainPage.Navigation.ModalStack.Count > 0) {
				await Application.Current.MainPage.Navigation.PopToRootAsync();
			}
			using (var workingIndicatior = new DALTAVO.Helper.UI.WorkingIndicator()) {
				workingIndicatior.Show("");
				workingIndicatior.SetError(message, TextAlignment.Center);
			}

		}
    }
}
