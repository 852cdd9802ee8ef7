/*
 * Error body with exception type and stack trace. Message prefers ExceptionMessage, so setting
 * Message changes nothing visible while ExceptionMessage is non-null.
 */
namespace DALTAVO.CommonLibrary.Network {
    public class HttpExceptionResult {
        private string _message;
        public string Message {
            get => ExceptionMessage ?? _message;
            set => _message = value;
        }
        public string ExceptionMessage { get; set; }
        public string ExceptionType { get; set; }
        public string StackTrace { get; set; }
    }
}
