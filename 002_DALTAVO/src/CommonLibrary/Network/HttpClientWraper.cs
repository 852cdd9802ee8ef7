/*
 * Sends GET, POST and multipart upload requests and turns every outcome, including timeouts and
 * thrown exceptions, into an HttpClientResult instead of an exception. Each call builds a new
 * HttpClient, copies in the stored headers and timeout, and routes the URL through Conf.Route,
 * which swaps in the DALTAVO_SERVER host when that variable is set. The list post, the bodiless
 * post and the upload only build content and then delegate to PostAsync(url, content), so all
 * posts share one outcome mapping.
 */
using DALTAVO.Model;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

namespace DALTAVO.CommonLibrary.Network {
    [Obsolete]
    public class HttpClientWraper {
        /// <summary>
        /// Messages placed in HttpClientResult.Message for a 401, a timeout and an
        /// HttpRequestException respectively.
        /// </summary>
        public const string MESSAGE_UNAUTHORIZED = "การเข้าถึงไม่ได้รับอนุญาต กรุณาเข้าสู่ระบบใหม่อีกครั้ง";
        public const string MESSAGE_TIMEOUT = "การเชื่อมต่อหมดเวลา กรุณาลองใหม่อีกครั้ง";
        public const string MESSAGE_REQUEST_ERROR = "การเชื่อมต่อผิดพลาด กรุณาลองใหม่อีกครั้ง";
        private Dictionary<string, string> _httpHeaders = new Dictionary<string, string>();
        private TimeSpan _timeout = TimeSpan.FromSeconds(90);
        /// <summary>
        /// A zero or negative value keeps the 90-second default: 30 gives a 30 s timeout, while 0
        /// or -5 gives 90 s.
        /// </summary>
        public HttpClientWraper(int secondsTimeout = 0) {
            if (secondsTimeout > 0)
                this._timeout = TimeSpan.FromSeconds(secondsTimeout);
        }
        public HttpClientWraper(Dictionary<string, string> headers, int timeout = 0) {
            if (timeout > 0)
                this._timeout = TimeSpan.FromSeconds(timeout);
            // Keeps a reference to the caller's dictionary, so entries the caller adds to it later
            // also go out on later requests.
            this._httpHeaders = headers;
        }
        public Dictionary<string, string> DefaultRequestHeaders {
            get => _httpHeaders;
            set => _httpHeaders = value;
        }
        /// <summary>
        /// Applies the span as given. A zero or negative span makes the HttpClient.Timeout
        /// assignment throw, and the request methods report that as a 500 result carrying the
        /// exception's message.
        /// </summary>
        public void SetTimeout(TimeSpan timeout) {
            this._timeout = timeout;
        }
        /// <summary>
        /// Dictionary.Add throws ArgumentException when the key is already present.
        /// </summary>
        public void AddHeader(string key, string val) {
            this._httpHeaders.Add(key, val);
        }
        public void SetHeader(Dictionary<string, string> headers) {
            this._httpHeaders = headers;
        }
        public async Task<HttpClientResult> GetAsync(string url) {
            var result = new HttpClientResult();
            // Every path below completes this source exactly once, so the caller gets a result
            // object from the request and never an exception.
            var tcs = new TaskCompletionSource<HttpClientResult>();
            try {
                var http = new HttpClient();
                foreach (var h in _httpHeaders) {
                    http.DefaultRequestHeaders.Add(h.Key, h.Value);
                }
                http.Timeout = this._timeout;
                var response = await http.GetAsync(Conf.Route(url));
                // A 401 gets the fixed re-login message instead of the server's text, and its body
                // is not parsed.
                if (response.StatusCode == HttpStatusCode.Unauthorized) {
                    result.IsSuccessStatusCode = false;
                    result.StatusCode = response.StatusCode;
                    result.Message = MESSAGE_UNAUTHORIZED;
                    result.Content = response.Content;
                } else {
                    result.IsSuccessStatusCode = response.IsSuccessStatusCode;
                    result.StatusCode = response.StatusCode;
                    result.Message = response.ReasonPhrase;
                    result.Content = response.Content;
                    // Other failures take their message from the body parsed as HttpErrorResult,
                    // which prefers ExceptionMessage. A body that cannot be read that way throws
                    // here and ends in the general catch as a 500.
                    if (!result.IsSuccessStatusCode) {
                        var err = await result.Parse<HttpErrorResult>();
                        result.Message = err.Message;
                    }
                }
                tcs.SetResult(result);
            } catch (TaskCanceledException taskEx) {
                // HttpClient reports its own timeout as TaskCanceledException, so this is the
                // usual timeout path; it maps to 408 with the timeout message.
                Debug.WriteLine(taskEx.Message);
                result.IsSuccessStatusCode = false;
                result.StatusCode = HttpStatusCode.RequestTimeout;
                result.Message = MESSAGE_TIMEOUT;
                tcs.SetResult(result);
            } catch (HttpRequestException webEx) {
                Debug.WriteLine(webEx.Message);
                result.IsSuccessStatusCode = false;
                result.StatusCode = HttpStatusCode.RequestTimeout;
                result.Message = MESSAGE_REQUEST_ERROR;
                tcs.SetResult(result);
            } catch (TimeoutException timeEx) {
                Debug.WriteLine(timeEx.Message);
                result.IsSuccessStatusCode = false;
                result.StatusCode = HttpStatusCode.RequestTimeout;
                result.Message = MESSAGE_TIMEOUT;
                tcs.SetResult(result);
            } catch (Exception ex) {
                // Any other exception, such as a failed header add, becomes a 500 carrying its own
                // message.
                Debug.WriteLine(ex.Message);
                result.IsSuccessStatusCode = false;
                result.StatusCode = HttpStatusCode.InternalServerError;
                result.Message = ex.Message;
                tcs.SetResult(result);
            }
            return await tcs.Task;
        }
        public async Task<HttpClientResult> PostAsync(string url, HttpContent httpContent) {
            var result = new HttpClientResult();
            var tcs = new TaskCompletionSource<HttpClientResult>();
            try {
                var http = new HttpClient();
                foreach (var h in _httpHeaders) {
                    http.DefaultRequestHeaders.Add(h.Key, h.Value);
                }
                http.Timeout = this._timeout;
                var response = await http.PostAsync(Conf.Route(url), httpContent);
                if (response.StatusCode == HttpStatusCode.Unauthorized) {
                    result.IsSuccessStatusCode = false;
                    result.StatusCode = response.StatusCode;
                    result.Message = MESSAGE_UNAUTHORIZED;
                } else {
                    result.IsSuccessStatusCode = response.IsSuccessStatusCode;
                    result.StatusCode = response.StatusCode;
                    result.Message = response.ReasonPhrase;
                    result.Content = response.Content;
                    if (!result.IsSuccessStatusCode) {
                        var err = await result.Parse<HttpErrorResult>();
                        result.Message = err.Message;
                    }
                }
                tcs.SetResult(result);
            } catch (TaskCanceledException taskEx) {
                Debug.WriteLine(taskEx.Message);
                result.IsSuccessStatusCode = false;
                result.StatusCode = HttpStatusCode.RequestTimeout;
                result.Message = MESSAGE_TIMEOUT;
                tcs.SetResult(result);
            } catch (HttpRequestException webEx) {
                Debug.WriteLine(webEx.Message);
                result.IsSuccessStatusCode = false;
                result.StatusCode = HttpStatusCode.Gone;
                result.Message = MESSAGE_REQUEST_ERROR;
                tcs.SetResult(result);
            } catch (TimeoutException timeEx) {
                Debug.WriteLine(timeEx.Message);
                result.IsSuccessStatusCode = false;
                result.StatusCode = HttpStatusCode.RequestTimeout;
                result.Message = MESSAGE_TIMEOUT;
                tcs.SetResult(result);
            } catch (Exception ex) {
                Debug.WriteLine(ex.Message);
                result.IsSuccessStatusCode = false;
                result.StatusCode = HttpStatusCode.InternalServerError;
                result.Message = ex.Message;
                tcs.SetResult(result);
            }
            return await tcs.Task;
        }
        public async Task<HttpClientResult> PostAsync<T>(string url, List<T> list) {
            // The whole list becomes one JSON array in UTF-8 application/json; an empty list posts
            // [].
            var content = new StringContent(JsonConvert.SerializeObject(list), Encoding.UTF8, "application/json");
            return await PostAsync(url, content);
        }
        public async Task<HttpClientResult> PostAsync(string url) {
            // Passes null as the content to the main overload.
            return await PostAsync(url, null);
        }
        public async Task<HttpClientResult> UploadAsync(string url, List<UploadFileModel> files) {
            var multi = new MultipartFormDataContent();
            foreach (var file in files) {
                // Only the name part of the path is sent, so photos/a.jpg goes as a.jpg, and every
                // part uses the field name File. Each stream is read while the request is sent, so
                // it must stay open until this call completes.
                var fileName = Path.GetFileName(file.FileName);
                var fileContent = new StreamContent(file.FileStream);
                multi.Add(fileContent, "File", fileName);
            }
            return await PostAsync(url, multi);
        }
    }
}
