// Personal-job endpoints: the jobs assigned to the token's user, their details and close-job step
// profile, call reasons with their extra fields, the call log, check in/out and the worksheet link.
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace DALTAVO.Server
{
    public class AdditionalField
    {
        public Guid AdditionalRequireFieldConfigId { get; set; }
        public string FieldName { get; set; }
        public string LabelName { get; set; }
        public string DataType { get; set; }
        public int MinLength { get; set; }
        public int MaxLength { get; set; }
        public bool IsRequire { get; set; }
    }

    /// <summary>A call reason, on-site reason (solution), overdue reason, incomplete group or operation task; a JobType limits it to that kind of job.</summary>
    public class Reason
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public string TypeName { get; set; }
        public int Ranking { get; set; }
        public string JobType { get; set; }
        public bool IsCloseJob { get; set; }
        public bool? IsComplete { get; set; }
        public List<AdditionalField> Fields { get; set; } = new List<AdditionalField>();

        /// <summary>A reason's additional fields, with the values the job holds for them (none without a job).</summary>
        public static IEnumerable<object> FieldRows(Reason reason, Job job) => reason?.Fields.Select(f => (object)new
        {
            f.AdditionalRequireFieldConfigId, ReasonId = reason.Id, f.FieldName, f.LabelName, f.DataType, f.MinLength, f.MaxLength, f.IsRequire,
            UserData = job != null && job.Values.TryGetValue(f.AdditionalRequireFieldConfigId, out var v) ? v : null,
        }) ?? Enumerable.Empty<object>();
    }

    public class Step
    {
        public Guid CloseJobProcessStepId { get; set; }
        public string StepName { get; set; }
        public string Description { get; set; }
        public int Ranking { get; set; }
        public bool? IsRequire { get; set; }
        public bool IsAttachment { get; set; }
        public bool IsBrowse { get; set; }
        public bool IsCapture { get; set; }
    }

    public class RepeatReason
    {
        public Guid RepeatJobInformationReasonId { get; set; }
        public int Ranking { get; set; }
        public string ReasonName { get; set; }
    }

    public class CallLog
    {
        public Guid CallLogId { get; set; } = Guid.NewGuid();
        public DateTime CallDate { get; set; }
        public string CallUser { get; set; }
        public string CallReason { get; set; }
        public string Note { get; set; }
    }

    public class Job
    {
        public Guid OutboundRequestId { get; set; }
        public string JobNo { get; set; }
        public string Technician { get; set; }
        public bool Special { get; set; }
        public string Bank { get; set; }
        public string ProjectName { get; set; }
        public string JobType { get; set; }
        public string TypeOfServiceFee { get; set; }
        public string JobDetail { get; set; }
        public string Problem { get; set; }
        public string TID { get; set; }
        public string TerminalModel { get; set; }
        public string TerminalSoftware { get; set; }
        public string MerchantId { get; set; }
        public string MerchantName { get; set; }
        public string MerchantAddress { get; set; }
        public string District { get; set; }
        public string Province { get; set; }
        public double? MerchantLatitude { get; set; }
        public double? MerchantLongitude { get; set; }
        public string MerchantContact { get; set; }
        public string MerchantContactPhone { get; set; }
        public string UrgencyStatus { get; set; }
        public string JobStatus { get; set; }
        public Guid JobStatusId { get; set; }
        public DateTime? AppointmentDate { get; set; }
        public string WithdrawStatus { get; set; }
        public bool IsDeliveryReceive { get; set; }
        public bool IsCall { get; set; }
        public bool? IsCallComplete { get; set; }
        public Guid? CallReasonId { get; set; }
        public bool IsCheckIn { get; set; }
        public bool IsCheckOut { get; set; }
        public DateTime? CheckInTime { get; set; }
        public DateTime? CheckOutTime { get; set; }
        public double? CheckInLatitude { get; set; }
        public double? CheckInLongitude { get; set; }
        public bool IsSignature { get; set; }
        public string SolutionName { get; set; }
        public string WorksheetKey { get; set; }
        public List<Guid> Profile { get; set; } = new List<Guid>();
        public List<Guid> ReadySteps { get; set; } = new List<Guid>();
        public List<CallLog> CallLogs { get; set; } = new List<CallLog>();
        public string Node { get; set; }
        public string AssignedBy { get; set; }
        public bool Closed { get; set; }
        public string InformationChange { get; set; }
        public List<ReceivedItem> UsedItems { get; set; }
        public List<ReceivedItem> OldItems { get; set; } = new List<ReceivedItem>();
        public List<ReceivedItem> ReturnItems { get; set; } = new List<ReceivedItem>();
        public int? OdometerStart { get; set; }
        public int? OdometerEnd { get; set; }
        public List<UploadedFile> Files { get; set; } = new List<UploadedFile>();
        public Guid? OnsiteReasonId { get; set; }
        public Guid? OverSLAReasonId { get; set; }
        public Guid? InCompleteGroupId { get; set; }
        public bool? IsComplete { get; set; }
        /// <summary>The additional fields of its solution and overdue reason, by field config id.</summary>
        public Dictionary<Guid, string> Values { get; set; } = new Dictionary<Guid, string>();
        public System.Text.Json.JsonElement? Communication { get; set; }
        public List<Guid> Tasks { get; set; } = new List<Guid>();
        public string Signature { get; set; }
        public string SignatureName { get; set; }
        public string MerchantUnsatify { get; set; }
    }

    public static class Jobs
    {
        static object Card(Job j) => new
        {
            j.OutboundRequestId, j.Bank, j.ProjectName, j.JobNo, j.JobType, j.TypeOfServiceFee, j.TID, j.MerchantId, j.MerchantName,
            TechnicianName = j.Technician, PlanDate = j.AppointmentDate, j.AppointmentDate, j.JobStatusId, j.WithdrawStatus,
            j.IsDeliveryReceive, j.UrgencyStatus, j.IsCall, j.IsCallComplete, j.IsCheckIn, j.IsCheckOut, j.IsSignature,
        };

        static object Details(Job j, State state) => new
        {
            j.OutboundRequestId, j.ProjectName, j.JobNo, j.JobType, j.TypeOfServiceFee, j.JobDetail, j.Problem, j.JobStatus,
            CommitDateTime = j.AppointmentDate, ServiceDateTime = j.CheckInTime, FinishDateTime = j.CheckOutTime,
            CallReason = state.CallReasons.FirstOrDefault(r => r.Id == j.CallReasonId)?.Name,
            IsCallComplete = j.IsCallComplete == true, j.MerchantId, j.MerchantName, j.MerchantAddress,
            j.MerchantLatitude, j.MerchantLongitude, j.MerchantContact, j.MerchantContactPhone,
            TerminalId = j.TID, j.TerminalSoftware, TerminalRequestModel = j.TerminalModel, Technician = j.Technician,
        };

        static object Model(Job j) => new
        {
            j.OutboundRequestId, j.JobNo, j.UrgencyStatus, j.JobStatus, j.JobType, j.AppointmentDate, j.JobDetail, JobProblem = j.Problem,
            MID = j.MerchantId, j.MerchantName, Address = j.MerchantAddress, j.District, j.Province, j.MerchantLatitude, j.MerchantLongitude,
            j.TID, j.TerminalModel, j.TerminalSoftware, j.TypeOfServiceFee, Coordinator = j.MerchantContact, ContactPhone = j.MerchantContactPhone,
            TechnicialName = j.Technician, j.IsCall, j.CallReasonId, j.IsCheckIn, ActionDateTime = j.CheckInTime, FinishDateTime = j.CheckOutTime,
        };

        public static void MapJobs(this WebApplication app, State state)
        {
            IResult Change(HttpRequest request, Guid id, Func<Job, string> refusal, Action<Job> change, string done)
            {
                lock (state)
                {
                    var job = state.JobOf(request, id);
                    var refused = job == null ? "ไม่พบงานนี้ในรายการของคุณ" : refusal(job);
                    if (refused != null)
                        return Results.Json(StubServer.Mrm(false, refused));
                    change(job);
                    return Results.Json(StubServer.Mrm(true, done));
                }
            }

            app.MapPost("/api/closejob/get/Person", (HttpRequest request) =>
                state.Jobs.Where(j => j.Technician == state.UserOf(request).UserName && !j.Special && !j.Closed).Select(Card));

            app.MapPost("/api/closejob/get/Person/Special", (HttpRequest request) =>
                state.Jobs.Where(j => j.Technician == state.UserOf(request).UserName && j.Special && !j.Closed).Select(Card));

            // Any job can be looked at (node lists, search); only the technician's own jobs (any for a sysadmin) change.
            Job Any(Guid id) => state.Jobs.FirstOrDefault(j => j.OutboundRequestId == id);

            app.MapPost("/api/closejob/detail", (Guid outboundRequestId) =>
                Any(outboundRequestId) is Job job ? Results.Json(Details(job, state)) : StubServer.Error(404, "ไม่พบงาน"));

            app.MapPost("/api/closejob/job", (Guid outboundRequestId) =>
                Any(outboundRequestId) is Job job ? Results.Json(Model(job)) : StubServer.Error(404, "ไม่พบงาน"));

            app.MapGet("/api/closejob/CloseJobProfile", (Guid outboundRequestId) =>
            {
                var job = Any(outboundRequestId);
                if (job == null)
                    return StubServer.Error(404, "ไม่พบงาน");
                return Results.Json(state.Steps.Where(s => job.Profile.Contains(s.CloseJobProcessStepId)).Select(s => new
                {
                    ProfileName = job.JobType, s.CloseJobProcessStepId, s.StepName, s.Description, s.Ranking,
                    IsReady = job.ReadySteps.Contains(s.CloseJobProcessStepId), s.IsRequire, s.IsAttachment, s.IsBrowse, s.IsCapture,
                    job.OutboundRequestId,
                }));
            });

            app.MapGet("/api/closejob/OncallReason", () =>
                state.CallReasons.OrderBy(r => r.Ranking).Select(r => new { CallReasonId = r.Id, OncallReasonName = r.Name, r.Ranking, r.IsCloseJob, r.IsComplete }));

            app.MapGet("/api/closejob/OncallReason/Parameter", (Guid callReasonId) =>
                Reason.FieldRows(state.CallReasons.FirstOrDefault(r => r.Id == callReasonId), null));

            app.MapGet("/api/closejob/CallLog", (HttpRequest request, Guid outboundRequestId) =>
                state.JobOf(request, outboundRequestId)?.CallLogs.OrderByDescending(l => l.CallDate) ?? Enumerable.Empty<CallLog>());

            app.MapPost("/api/closejob/OncallReason", (HttpRequest request, Guid outboundRequest, Guid onsiteReasonId, double ladtitude, double longtitude, OncallBody body) =>
            {
                var reason = state.CallReasons.FirstOrDefault(r => r.Id == onsiteReasonId);
                var values = body?.OncallParameters ?? new List<OncallValue>();
                string Value(AdditionalField f) => values.FirstOrDefault(v => v.CallReasonAdditionalRequireFieldConfigId == f.AdditionalRequireFieldConfigId)?.Value;
                var user = state.UserOf(request);
                return Change(request, outboundRequest,
                    job => reason == null ? "ไม่พบเหตุผลการโทร"
                        : job.IsCheckIn ? "บันทึกเวลาเริ่มงานแล้ว ไม่สามารถบันทึกผลการโทรได้"
                        : reason.Fields.Where(f => f.IsRequire && string.IsNullOrWhiteSpace(Value(f))).Select(f => "กรุณาระบุ " + f.LabelName).FirstOrDefault(),
                    job =>
                    {
                        job.IsCall = true;
                        job.IsCallComplete = reason.IsComplete;
                        job.CallReasonId = reason.Id;
                        job.CallLogs.Add(new CallLog
                        {
                            CallDate = DateTime.Now, CallUser = user.FullName, CallReason = reason.Name,
                            Note = string.Join(", ", reason.Fields.Select(f => $"{f.LabelName}: {Value(f)}")) + $" ({ladtitude}, {longtitude})",
                        });
                    }, "บันทึกผลการโทรสำเร็จ");
            });

            app.MapPost("/api/closejob/CancelCall", (HttpRequest request, Guid outboundRequestId, string cancelRemark) =>
            {
                var user = state.UserOf(request);
                return Change(request, outboundRequestId,
                    job => !job.IsCall ? "ยังไม่ได้ติดต่อร้านค้า" : job.IsCheckIn ? "บันทึกเวลาเริ่มงานแล้ว ไม่สามารถยกเลิกการติดต่อได้" : null,
                    job =>
                    {
                        job.IsCall = false;
                        job.IsCallComplete = null;
                        job.CallReasonId = null;
                        job.CallLogs.Add(new CallLog { CallDate = DateTime.Now, CallUser = user.FullName, CallReason = "ยกเลิกการติดต่อร้านค้า", Note = cancelRemark });
                    }, "ยกเลิกการติดต่อร้านค้าสำเร็จ");
            });

            app.MapPost("/api/closejob/CheckIn", (HttpRequest request, Guid outboundRequestId, double ladtitude, double longtitude) =>
                Change(request, outboundRequestId,
                    job => job.IsCheckIn ? "บันทึกเวลาเริ่มงานไปแล้ว" : !(job.IsCall && job.IsCallComplete == true) ? "กรุณาติดต่อร้านค้าให้สำเร็จก่อน" : null,
                    job =>
                    {
                        job.IsCheckIn = true;
                        job.CheckInTime = DateTime.Now;
                        job.CheckInLatitude = ladtitude;
                        job.CheckInLongitude = longtitude;
                    }, "บันทึกเวลาเริ่มงานสำเร็จ"));

            app.MapPost("/api/closejob/ClearCheckIn", (HttpRequest request, Guid outboundRequestId) =>
                Change(request, outboundRequestId,
                    job => !job.IsCheckIn ? "ยังไม่ได้บันทึกเวลาเริ่มงาน" : job.IsCheckOut ? "บันทึกเวลาเสร็จงานแล้ว" : null,
                    job =>
                    {
                        job.IsCheckIn = false;
                        job.CheckInTime = null;
                    }, "ยกเลิกบันทึกเวลาเริ่มงานสำเร็จ"));

            app.MapPost("/api/closejob/CheckOut", (HttpRequest request, Guid outboundRequestId) =>
                Change(request, outboundRequestId,
                    job => !job.IsCheckIn ? "ยังไม่ได้บันทึกเวลาเริ่มงาน" : job.IsCheckOut ? "บันทึกเวลาเสร็จงานไปแล้ว" : null,
                    job =>
                    {
                        job.IsCheckOut = true;
                        job.CheckOutTime = DateTime.Now;
                    }, "บันทึกเวลาเสร็จงานสำเร็จ"));

            app.MapPost("/api/closejob/ClearCheckOut", (HttpRequest request, Guid outboundRequestId) =>
                Change(request, outboundRequestId,
                    job => !job.IsCheckOut ? "ยังไม่ได้บันทึกเวลาเสร็จงาน" : null,
                    job =>
                    {
                        job.IsCheckOut = false;
                        job.CheckOutTime = null;
                    }, "ยกเลิกบันทึกเวลาเสร็จงานสำเร็จ"));

            app.MapGet("/api/closejob/Link/Worksheet", (HttpRequest request, Guid outboundRequestId) =>
            {
                var job = state.JobOf(request, outboundRequestId);
                if (job == null || !job.IsSignature || job.WorksheetKey == null)
                    return StubServer.Error(404, "ไม่พบ Worksheet ของงานนี้");
                return Results.Json(new
                {
                    job.OutboundRequestId, job.JobNo, job.MerchantName, TechnicianName = state.FindUser(job.Technician)?.FullName,
                    job.SolutionName, UniqueKey = job.WorksheetKey, ValidDate = (job.CheckOutTime ?? DateTime.Today).AddDays(30),
                });
            });
        }
    }

    public class OncallValue
    {
        public Guid CallReasonAdditionalRequireFieldConfigId { get; set; }
        public string Value { get; set; }
    }

    public class OncallBody
    {
        public List<OncallValue> OncallParameters { get; set; }
    }
}
