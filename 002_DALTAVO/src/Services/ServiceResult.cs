/*
 * Generic container pairing a result value with a message and an untyped source object.
 */
namespace DALTAVO.Services
{
    public class ServiceResult<T>
    {
        public T Result { get; set; }
        public string Message { get; set; }
        public object Source { get; set; }
    }
}
