using System;
using System.Threading.Tasks;
using DALTAVO.Core;

namespace DALTAVO.Helper.CloseJob
{
    public class _genericResult
    {
        public bool IsSuccess { get; set; }
        public string Message { get; set; }
    }

    /// <summary>
    /// Checklist results kept on the device; LoadLocalOnly asks no server.
    /// </summary>
    public class TaskChecklistHelper
    {
        public static TaskChecklistHelper Instances { get; } = new TaskChecklistHelper();

        /// <summary>
        /// Succeeds when the job held by JobInstance is this one and has checklist results.
        /// </summary>
        public Task<_genericResult> LoadLocalOnly(Guid outboundRequestId)
        {
            var detail = JobInstance.Instance.Detail;
            bool found = detail != null && detail.OutboundRequestId == outboundRequestId && detail.JobChecklist.Count > 0;
            return Task.FromResult(new _genericResult { IsSuccess = found, Message = found ? null : "ไม่พบผล CheckList" });
        }
    }
}
