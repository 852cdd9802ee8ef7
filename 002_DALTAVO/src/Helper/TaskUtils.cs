/*
 * Wraps a value in a Task that is already complete, so awaiting it returns at once.
 */
using System.Threading.Tasks;

namespace DALTAVO.Helper
{
    public static class TaskUtils
    {
        public static Task<T> TaskFromResult<T>(T result)
        {
            var tcs = new TaskCompletionSource<T>();
            tcs.SetResult(result);
            return tcs.Task;
        }
    }
}
