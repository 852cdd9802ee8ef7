/*
 * Builds and sends one HTTP request through a fluent chain. Each setter stores one piece on the
 * instance and returns it: method, path, port, headers, query pairs, JSON body, file parts or
 * timeout. Execute assembles the URI and dispatches by method, storing the raw response without
 * judging its status. Parse then deserializes a success body, or turns a failure into an exception
 * with a code-prefixed message. ExecuteForResult and the verb shortcuts combine both steps.
 * HttpClientAsync here means the private nested HttpClient subclass.
 */
using System;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using System.Net.Http;
using System.Collections.Generic;
using System.Diagnostics;
using Newtonsoft.Json;
using System.Text;
using System.Net.Http.Headers;
using System.IO;


/// <summary>
/// จัดการเรียก http methods 
/// ตัวอย่าง
/// RestClientAsync client = new RestClientAsync(new Uri(".."));
/// var response = await client
///                     .Method(RestClientAsync.Methods.POST) // รองรับ  GET, PUT, POST, DELETE
///                     .RequestPath("/api/Login")
///                     .Timeout(10) // หน่วย วินาที
///                     .AddQuery("username",txtUsername.Text)
///                     .AddQuery("password",txtPassword.Text)
///                     .Execute(); // สงคำสั่งไปที่เซิฟเวอร์ และเปิดรอ จัดไปยัง method Parse
/// var result = reponse.Parse<ตามที่กำหนด>()  //ข้อมูลที่ได้จะแบบ json .. จะอ่านแบบ
///
/// </summary>
public class RestClientAsync
{
	public enum Methods { GET, POST, PUT, DELETE }
	/// <summary>
	/// Holds the enum's first value, GET, until something sets it.
	/// </summary>
	private Methods _httpMethod;
	public HttpResponseMessage ResponseMessage { get; private set; }
	private UriBuilder _uri;
	private HttpClientAsync _httpClient;
	private List<string> _queries;
	private MultipartFormDataContent _multipart;
	private StringContent _jsonContent;	
	/// <summary>
	/// Raw text placed in front of the pairs collected by AddQuery.
	/// </summary>
	private string _queryString = "";
	private void Initialization(HttpMessageHandler handler, Uri baseUrl, int timeout = 30)
	{
		if (handler == null) {
			_httpClient = new HttpClientAsync(timeout);
		} else {
			_httpClient = new HttpClientAsync(handler, timeout);
		}

		// Only the scheme, host and port of the routed base URL are kept, and any path or query it
		// had is dropped. The path must therefore come from RequestPath.
		baseUrl = new Uri(DALTAVO.Conf.Route(baseUrl.AbsoluteUri));
		_uri = new UriBuilder
		{ Host = baseUrl.Host, Scheme = baseUrl.Scheme, Port = baseUrl.Port };
		_queries = new List<string>();
		_multipart = new MultipartFormDataContent();
	}

	private async Task<RestClientAsync> ParseExceptoionMessage(HttpResponseMessage message)
	{
		var tcs = new TaskCompletionSource<RestClientAsync>();
		// Awaiting the task rethrows the exception set here, so callers see an ordinary Exception
		// whose text starts with the code. For example, a 403 yields "Code 403: …", while an
		// unlisted status such as 418 yields the "Code 99:" text.
		if (!message.IsSuccessStatusCode) {
			switch (message.StatusCode) {
				case HttpStatusCode.NoContent:
					tcs.SetException(new Exception("Code 204: ไม่มีข้อมูลตอบกลับ กรุณาลองใหม่อีกครั้ง"));
					break;
				case HttpStatusCode.BadRequest:
					tcs.SetException(new Exception("Code 400: ข้อมูลผิดพลาด(Bad Request) กรุณาตรวจสอบข้อมูลอีกครั้ง"));
					break;
				case HttpStatusCode.BadGateway:
					tcs.SetException(new Exception("Code 502: ระบบขัดข้อง(Bad Gateway) กรุณาติดต่อผู้ดูแลระบบ"));
					break;
				case HttpStatusCode.Conflict:
					tcs.SetException(new Exception("Code 409: พบรายการซ้ำในระบบ(Conflict) กรุณาตรวจสอบข้อมูลอีกครั้ง"));
					break;
				case HttpStatusCode.Forbidden:
					tcs.SetException(new Exception("Code 403: ไม่อนุญาตให้เข้าถึง(Forbidden) กรุณาตรวจสอบกับผู้ดูแลระบบ"));
					break;
				case HttpStatusCode.GatewayTimeout:
					tcs.SetException(new Exception("Code 504: การตอบกลับหมดเวลา(Gateway Timeout) กรุณาลองใหม่อีกครั้ง"));
					break;
				case HttpStatusCode.MethodNotAllowed:
					tcs.SetException(new Exception($"Code 405: Action \"{_httpMethod.ToString()} {_uri.Path}\" Method Not Allowed."));
					break;
				case HttpStatusCode.NotFound:
					tcs.SetException(new Exception("Code 404: กรุณาตรวจสอบการเชื่อมต่ออีกครั้ง หรือติดต่อผู้ดูแลระบบ"));
					break;
				case HttpStatusCode.RequestTimeout:
					tcs.SetException(new Exception("Code 408: การเชื่อมต่อเชิฟเวอร์หมดเวลา(Request Timeout) กรุณาลองใหม่อีกครั้ง"));
					break;
				case HttpStatusCode.ServiceUnavailable:
					tcs.SetException(new Exception("Code 503: ระบบไม่พร้อมให้บริการ(Service Unavailable) โปรดรอสักครู่หรือติดต่อผู้ดูแลระบบ"));
					break;
				case HttpStatusCode.Unauthorized:
					tcs.SetException(new Exception("Code 401: ไม่พบสิทธิ์ใช้งานระบบ(Unauthorized) กรุณาเข้าสู่ระบบอีกครั้ง"));
					break;
				case HttpStatusCode.InternalServerError:
					// Only a 500 reads the body. Its ExceptionMessage is used when present,
					// otherwise its Message.
					var exceptionMessage = JsonConvert.DeserializeObject<HttpExceptionResult>(await message.Content.ReadAsStringAsync());
					tcs.SetException(new Exception(exceptionMessage.Message));
					break;
				default:
					tcs.SetException(new Exception("Code 99: ไม่สามารถทำรายการได้ กรุณาตรวจสอบข้อมูลและลองใหม่อีกครั้ง"));
					break;
			}
		} else {
			tcs.SetResult(this);
		}

		return await tcs.Task;
	}
	/// <summary>
	/// เรียกสร้างคำสั่งไปยัง server y
	/// </summary>
	public RestClientAsync(Uri baseUrl)
	{
		Initialization(null, baseUrl);
	}

	public RestClientAsync(HttpMessageHandler handler, Uri baseUrl)
	{
		Initialization(handler, baseUrl);
	}

	/// <summary>
	/// Sets the port.
	/// </summary>
	/// <returns>The port.</returns>
	/// <param name="port">Port.</param>
	public RestClientAsync Port(int port)
	{
		_uri.Port = port;
		return this;
	}

	/// <summary>
	/// เพิ่ม request header เช่น Authorization
	/// </summary>
	/// <param name="name">Name.</param>
	public RestClientAsync AddRequestHeader(string name, string value)
	{
		// Goes on the client's default headers, so it is sent with every request from this
		// instance. Adding the same name again appends a second value.
		_httpClient.DefaultRequestHeaders.Add(name, value);
		return this;
	}

	/// <summary>
	/// Sets path request :: default verb is GET
	/// </summary>
	/// <returns>The path.</returns>
	/// <param name="endpoint">Endpoint.</param>
	public RestClientAsync RequestPath(string endpoint)
	{
		// Resets the method to GET, so a Method call made before this overload is overridden. Set
		// the method afterwards, or use the two-argument overload.
		_uri.Path = endpoint;
		_httpMethod = Methods.GET;
		return this;
	}

	/// <summary>
	/// Sets path request and http method
	/// </summary>
	/// <returns>The path.</returns>
	/// <param name="endpoint">Endpoint.</param>
	/// <param name="method">Method.</param>
	public RestClientAsync RequestPath(string endpoint, Methods method)
	{
		_uri.Path = endpoint;
		_httpMethod = method;
		return this;
	}

	/// <summary>
	/// http method GET, POST, PUT, DELETE
	/// </summary>
	/// <param name="method">Method.</param>
	public RestClientAsync Method(Methods method)
	{
		_httpMethod = method;
		return this;
	}

	/// <summary>
	/// Adds data on body
	/// </summary>
	/// <returns>The object.</returns>
	/// <param name="content">Content.</param>
	public RestClientAsync AddObject<T>(T content)
	{
		var json = JsonConvert.SerializeObject(content);
		_jsonContent = new StringContent(json, Encoding.UTF8, "application/json");
		return this;
	}

	/// <summary>
	/// Add a query to the uri
	/// </summary>
	/// <returns>The query.</returns>
	/// <param name="name">Name.</param>
	/// <param name="value">Value.</param>
	/// <param name="encode">If set to <c>true</c> encode.</param>
	public RestClientAsync AddQuery<T>(string name, T value, bool encode = true)
	{
		// Null becomes an empty value, and the name is never escaped. For example, AddQuery("q",
		// "a b") adds q=a%20b, and with encode false it adds q=a b.
		var tempValue = (value != null ? value.ToString() : null) ?? "";
		if (encode) {
			tempValue = Uri.EscapeDataString(tempValue);
		}
		_queries.Add(name + "=" + tempValue);
		return this;
	}

	public RestClientAsync SetQueryString(string query)
	{
		// Placed directly before the joined pairs with nothing between them. For example, "a=1&"
		// followed by a pair b=2 yields a=1&b=2.
		_queryString = query;
		return this;
	}

	/// <summary>
	/// Replaces the value of a path segment.
	/// </summary>
	/// <returns>The segment.</returns>
	/// <param name="name">Name.</param>
	/// <param name="value">Value.</param>
	public RestClientAsync AddSegment<T>(string name, T value)
	{
		// Works on the unescaped path and replaces every occurrence of the placeholder, so
		// /api/user/{id} with AddSegment("id", 5) becomes /api/user/5. Call it after RequestPath,
		// which overwrites the path.
		var path = Uri.UnescapeDataString(_uri.Path);
		var tempPath = path.Replace("{" + name + "}", value.ToString());
		_uri.Path = tempPath;
		return this;
	}

	public RestClientAsync Timeout(int timeout)
	{
		// HttpClient refuses a Timeout change after it has sent a request, so set this before
		// Execute.
		_httpClient.Timeout = TimeSpan.FromSeconds(timeout);
		return this;
	}

	public RestClientAsync AddFile(string fileName, Stream stream)
	{
		// A file is kept only if the method is already POST at this point, so Method or the
		// two-argument RequestPath must come first. Otherwise the stream is silently ignored.
		if (_httpMethod == Methods.POST) {
			var streamContent = new StreamContent(stream);
			_multipart.Add(streamContent, "File", fileName);
		}

		return this;
	}

	/// <summary>
	/// Execute this instance.
	/// </summary>
	public async Task<RestClientAsync> Execute()
	{
		var tcs = new TaskCompletionSource<RestClientAsync>();
		// UriBuilder adds the leading '?'. With no pairs and no query string the query stays
		// empty.
		var query = _queryString + string.Join("&", _queries);
		_uri.Query = query;
		switch (_httpMethod) {
			case Methods.GET:
				// Transport failures such as a timeout, cancellation or network error fault the
				// returned task. A non-success status does not; it is only stored in
				// ResponseMessage for Parse to judge.
				try {
					ResponseMessage = await _httpClient.GetAsync(_uri.Uri);
					tcs.SetResult(this);
				} catch (Exception ex) {
					tcs.SetException(ex);
				}
				break;
			case Methods.POST:
				try {
					
					// A POST with any file part sends the multipart body and ignores AddObject
					// content. Otherwise it sends the JSON body, or no body if AddObject was never
					// called.
					if (_multipart.Count() > 0) {
						ResponseMessage = await _httpClient.PostAsync(_uri.Uri, _multipart);
						tcs.SetResult(this);
					} else {
						ResponseMessage = await _httpClient.PostAsync(_uri.Uri, _jsonContent);
						tcs.SetResult(this);
					}

				} catch (Exception ex) {
					tcs.SetException(ex);
				}
				break;
			case Methods.PUT:
				try {
					ResponseMessage = await _httpClient.PutAsync(_uri.Uri, _jsonContent);
					tcs.SetResult(this);
				} catch (Exception ex) {
					tcs.SetException(ex);
				}
				break;
			case Methods.DELETE:
				try {
					ResponseMessage = await _httpClient.DeleteAsync(_uri.Uri);
					tcs.SetResult(this);
				} catch (Exception ex) {
					tcs.SetException(ex);
				}
				break;
			default:
				throw new NotSupportedException();
		}
		return await tcs.Task;
	}

	public async Task<T> ExecuteForResult<T>()
	{
		var tcs = new TaskCompletionSource<T>();
		try {
			// Send errors and unsuccessful statuses both end up as a faulted task here.
			var response = await Execute();
			var result = await response.Parse<T>();
			tcs.SetResult(result);
		} catch (Exception ex) {
			tcs.SetException(ex);
		}
		return await tcs.Task;
	}

	public async Task<T> GetAsync<T>()
	{
		// Overrides any method set earlier by Method or RequestPath.
		_httpMethod = Methods.GET;
		return await ExecuteForResult<T>();
	}

	public async Task<T> PostAsync<T>()
	{
		_httpMethod = Methods.POST;
		return await ExecuteForResult<T>();
	}

	public async Task<T> PutAsync<T>()
	{
		_httpMethod = Methods.PUT;
		return await ExecuteForResult<T>();
	}

	public async Task<T> DeleteAsync<T>()
	{
		_httpMethod = Methods.DELETE;
		return await ExecuteForResult<T>();
	}

	public async Task<T> Parse<T>()
	{
		var tcs = new TaskCompletionSource<T>();
		// A success body is deserialized as a whole. A failing status ends as the exception built
		// by ParseExceptoionMessage.
		if (ResponseMessage.IsSuccessStatusCode) {
			var result = JsonConvert.DeserializeObject<T>(await ResponseMessage.Content.ReadAsStringAsync());
			tcs.SetResult(result);
		} else {
			try {
				await ParseExceptoionMessage(ResponseMessage);
				tcs.SetResult(default(T));
			} catch (Exception ex) {
				tcs.SetException(ex);
			}
		}
		return await tcs.Task;
	}

	/// <summary>
	/// A plain HttpClient with the timeout applied at construction; its SendAsync only forwards to
	/// the base.
	/// </summary>
	private class HttpClientAsync : HttpClient
	{
		public HttpClientAsync(HttpMessageHandler handler, int timeout = 30) : base(handler)
		{
			Timeout = TimeSpan.FromSeconds(timeout);
		}

		public HttpClientAsync(int timeout = 30)
		{
			Timeout = TimeSpan.FromSeconds(timeout);
		}

		public override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, System.Threading.CancellationToken cancellationToken)
		{
			return base.SendAsync(request, cancellationToken);
		}
	}

	/// <summary>
	/// Shape of the server's 500 error body. Message yields ExceptionMessage when that is present.
	/// </summary>
	class HttpExceptionResult
	{

		private string _message;
		public string Message {
			get {
				return ExceptionMessage ?? _message;
			}
			set {
				_message = value;
			}
		}

		public string ExceptionMessage { get; set; }
		public string ExceptionType { get; set; }
		public string StackTrace { get; set; }

		public HttpExceptionResult()
		{
		}
	}
}
