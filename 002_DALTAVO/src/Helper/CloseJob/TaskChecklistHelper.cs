using System;
using System.Threading.Tasks;
using DALTAVO.Core;
using DALTAVO.View.CloseJob.ProcessStep;
using Xamarin.Forms;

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

    public class JobHelper
    {
        public static JobHelper Instance { get; } = new JobHelper();

        /// <summary>
        /// Opens the mileage readings of the job held by JobInstance, when it is this job.
        /// </summary>
        public void CheckAttendance(Guid outboundRequestId)
        {
            var detail = JobInstance.Instance.Detail;
            if (detail == null || detail.OutboundRequestId != outboundRequestId)
                return;
            Application.Current.MainPage.Navigation.PushAsync(new OdometerPage(detail.OdometerStart, detail.OdometerEnd));
        }
    }
}
