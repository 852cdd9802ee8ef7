/*
 * Reports the outcome of a save: a success flag, a message and typed result data.
 */
namespace DALTAVO
{
    public class SaveResultEventArgs<T>
    {
        public bool IsSuccess { get; set; }
        public string Message { get; set; }
        public T Data { get; set; }
    }
}
