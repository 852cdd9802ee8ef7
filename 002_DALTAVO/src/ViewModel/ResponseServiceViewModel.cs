/*
 * Untyped counterpart of ApiResponse: same status code and message, but Data is a plain object.
 */
using System.Net;
namespace DALTAVO.ViewModel
{
    public class ResponseServiceViewModel
    {
        public HttpStatusCode Code { get; set; }
        public string Message { get; set; }
        public object Data { get; set; }
    }
}
