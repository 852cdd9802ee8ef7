/*
 * Server error body whose Message returns ExceptionMessage when that is set and the plain message
 * otherwise: with Message set to A and ExceptionMessage to B, Message reads B.
 */
namespace DALTAVO.CommonLibrary.Network {
    public class HttpErrorResult {
        private string _message;
        private string _exceptionMessage;

        public string Message {
            get => _exceptionMessage ?? _message;
            set => _message = value;
        }
        public string ExceptionMessage {
            get => _exceptionMessage;
            set => _exceptionMessage = value;
        }
    }
}
