/*
 * Generic response envelope: HTTP status code, message text and typed payload.
 */
using System.Net;

namespace DALTAVO.ViewModel
{
    public class ApiResponse<T>
    {
        public HttpStatusCode Code { get; set; }
        public string Message { get; set; }
        public T Data { get; set; }
    }
}
