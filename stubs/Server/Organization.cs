// Node, search, take-back, closed-history and photo-upload endpoints: node jobs of the leader's
// organization, assignment to its technicians, search over every job, closed jobs and the files
// uploaded for them.
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace DALTAVO.Server
{
    public class UploadedFile
    {
        public Guid StepId { get; set; }
        public string FileName { get; set; }
        public long Length { get; set; }
    }

    public static class Organization
    {
        static object Row(Job j, State state) => new
        {
            j.OutboundRequestId, j.ProjectName, j.JobNo, j.JobType, j.Bank, j.AppointmentDate, j.JobDetail, j.MerchantName, j.TID,
            j.UrgencyStatus, j.JobStatus, j.IsCall, j.IsCallComplete, j.IsCheckIn, j.IsCheckOut, j.IsSignature, j.IsDeliveryReceive,
            j.TypeOfServiceFee, TechnicialName = state.FindUser(j.Technician)?.FullName, j.WithdrawStatus,
            IsAssign = j.Technician != null, TechnicialContactId = state.FindUser(j.Technician)?.ContactId,
        };

        public static void MapOrganization(this WebApplication app, State state)
        {
            bool InNode(User user, Job job) => job.Node == user.OrganizationName;

            IResult Change(HttpRequest request, Guid id, Func<User, Job, string> refusal, Action<User, Job> change, string done)
            {
                lock (state)
                {
                    var user = state.UserOf(request);
                    var job = state.Jobs.FirstOrDefault(j => j.OutboundRequestId == id);
                    var refused = job == null ? "ไม่พบงาน" : refusal(user, job);
                    if (refused != null)
                        return Results.Json(StubServer.Mrm(false, refused));
                    change(user, job);
                    return Results.Json(StubServer.Mrm(true, done));
                }
            }

            app.MapGet("/Api/Contact/Technicial", (HttpRequest request) =>
            {
                var user = state.UserOf(request);
                return state.Users.Where(u => u.Position == "TECHNICIAN" && u.OrganizationName == user.OrganizationName)
                    .Select(u => new { u.ContactId, TechnicialName = u.FullName });
            });

            app.MapPost("/api/closejob/get/Organization", (HttpRequest request) =>
            {
                var user = state.UserOf(request);
                return state.Jobs.Where(j => InNode(user, j) && j.Technician == null && !j.Closed).Select(j => Row(j, state));
            });

            app.MapGet("/api/closejob/Get/LeaderAssign", (HttpRequest request) =>
                state.Jobs.Where(j => j.AssignedBy == state.UserOf(request).UserName && j.Technician != null).Select(j => Row(j, state)));

            app.MapPost("/api/closejob/Assign", (HttpRequest request, Guid outboundRequestId, Guid contactId) =>
                Change(request, outboundRequestId,
                    (user, job) => !InNode(user, job) ? "งานนี้ไม่ได้อยู่ในโหนดของคุณ" : job.Technician != null ? "งานนี้มอบหมายไปแล้ว"
                        : state.Users.Any(u => u.ContactId == contactId && InNode(u, job)) ? null : "ไม่พบช่างในโหนดนี้",
                    (user, job) =>
                    {
                        job.Technician = state.Users.Single(u => u.ContactId == contactId).UserName;
                        job.AssignedBy = user.UserName;
                    }, "มอบหมายงานสำเร็จ"));

            app.MapPost("/api/closejob/ReAssign", (HttpRequest request, Guid outboundRequestId, Guid contactId) =>
                Change(request, outboundRequestId,
                    (user, job) => !InNode(user, job) ? "งานนี้ไม่ได้อยู่ในโหนดของคุณ" : job.Closed ? "งานนี้ปิดแล้ว"
                        : state.Users.Any(u => u.ContactId == contactId && InNode(u, job)) ? null : "ไม่พบช่างในโหนดนี้",
                    (user, job) =>
                    {
                        job.Technician = state.Users.Single(u => u.ContactId == contactId).UserName;
                        job.AssignedBy = user.UserName;
                    }, "มอบหมายงานสำเร็จ"));

            app.MapPost("/api/closejob/TakeJobBackToOrgani", (HttpRequest request, Guid outboundRequestId) =>
                Change(request, outboundRequestId,
                    (user, job) => !InNode(user, job) ? "งานนี้ไม่ได้อยู่ในโหนดของคุณ" : job.Technician == null ? "งานนี้อยู่ที่โหนดแล้ว" : job.Closed ? "งานนี้ปิดแล้ว" : null,
                    (user, job) => job.Technician = null, "ดึงงานคืนสำเร็จ"));

            app.MapPost("/api/closejob/TakeJob", (HttpRequest request, Guid outboundRequestId) =>
                Change(request, outboundRequestId,
                    (user, job) => job.Technician != null ? "งานนี้มีผู้รับผิดชอบแล้ว" : job.Closed ? "งานนี้ปิดแล้ว" : null,
                    (user, job) => job.Technician = user.UserName, "รับงานสำเร็จ"));

            app.MapPost("/api/closejob/Search", (string text) =>
                state.Jobs.Where(j => Matches(j, text)).Select(j => Row(j, state)));

            // mode "" looks for open jobs of the node, "worksheet" and "slip" for its closed jobs.
            app.MapPost("/api/closejob/Search/Organization", (HttpRequest request, string text, string mode) =>
            {
                var user = state.UserOf(request);
                bool closed = !string.IsNullOrEmpty(mode);
                return state.Jobs.Where(j => InNode(user, j) && j.Closed == closed && Matches(j, text)).Select(j => Row(j, state));
            });

            app.MapGet("/api/closejob/get/Jobclose", (HttpRequest request) =>
                state.Jobs.Where(j => j.Technician == state.UserOf(request).UserName && j.Closed).Select(j => Row(j, state)));

            foreach (var path in new[] { "/api/closejob/TakePhoto/Worksheet", "/api/closejob/ReTakePhoto/Worksheet", "/api/closejob/ReTakePhoto/Slip", "/api/closejob/attachment" })
                app.MapPost(path, async (HttpRequest request, Guid outboundRequestId, Guid? closeJobProcessStepId) =>
                {
                    var file = request.HasFormContentType ? (await request.ReadFormAsync()).Files.GetFile("File") : null;
                    if (file == null || file.Length == 0)
                        return Results.Json(StubServer.Mrm(false, "ไม่พบไฟล์รูปภาพ"));
                    lock (state)
                    {
                        var job = state.Jobs.FirstOrDefault(j => j.OutboundRequestId == outboundRequestId);
                        if (job == null)
                            return Results.Json(StubServer.Mrm(false, "ไม่พบงาน"));
                        job.Files.Add(new UploadedFile { StepId = closeJobProcessStepId ?? Guid.Empty, FileName = file.FileName, Length = file.Length });
                        if (closeJobProcessStepId.HasValue && !job.ReadySteps.Contains(closeJobProcessStepId.Value))
                            job.ReadySteps.Add(closeJobProcessStepId.Value);
                        return Results.Json(StubServer.Mrm(true, "อัพโหลดรูปภาพสำเร็จ"));
                    }
                }).DisableAntiforgery();
        }

        static bool Matches(Job job, string text) =>
            !string.IsNullOrWhiteSpace(text) && ((job.JobNo ?? "").Contains(text.Trim(), StringComparison.OrdinalIgnoreCase) || (job.TID ?? "").Contains(text.Trim()));
    }
}
