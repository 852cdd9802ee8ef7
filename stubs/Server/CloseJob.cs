// Close-job step endpoints: each records the step's result on the job and marks the step ready.
using System;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace DALTAVO.Server
{
    public static class CloseJob
    {
        static readonly Guid OdometerStep = Guid.Parse("69123473-7942-41A6-8E18-D736FBCB8653");
        static readonly Guid LocationStep = Guid.Parse("22B46FF1-7C51-453E-989D-94335D169007");
        static readonly Guid PaperWorksheetStep = Guid.Parse("E6E2E2EF-ABA4-47FB-B699-50D65608E7AA");
        static readonly Guid ConfirmInfoStep = Guid.Parse("F966D1F4-4A79-4965-95E5-2816C5A1B212");

        static object Mrm(bool result, string message) => new { Result = result, Message = message };

        public static void MapCloseJob(this WebApplication app, State state)
        {
            // Closing needs the check-out and every required step of the job's profile done.
            app.MapPost("/api/closejob/CloseJob", (HttpRequest request, Guid outboundRequestId) =>
            {
                lock (state)
                {
                    var user = state.UserOf(request);
                    var job = state.Jobs.FirstOrDefault(j => j.OutboundRequestId == outboundRequestId && j.Technician == user.UserName);
                    if (job == null)
                        return Results.Json(Mrm(false, "ไม่พบงานนี้ในรายการของคุณ"));
                    if (!job.IsCheckOut)
                        return Results.Json(Mrm(false, "กรุณาบันทึกเวลาเสร็จงานก่อน"));
                    var missing = state.Steps.Where(s => job.Profile.Contains(s.CloseJobProcessStepId) && s.IsRequire == true && !job.ReadySteps.Contains(s.CloseJobProcessStepId));
                    if (missing.Any())
                        return Results.Json(Mrm(false, "ยังไม่ได้ทำ " + string.Join(", ", missing.Select(s => s.StepName))));
                    job.Closed = true;
                    job.JobStatus = "Closed";
                    job.UrgencyStatus = "CLOSED";
                    return Results.Json(Mrm(true, "ส่งข้อมูลเพื่อปิดงานสำเร็จ"));
                }
            });

            IResult Step(HttpRequest request, Guid id, Guid step, Func<Job, string> record, string done)
            {
                lock (state)
                {
                    var user = state.UserOf(request);
                    var job = state.Jobs.FirstOrDefault(j => j.OutboundRequestId == id && j.Technician == user.UserName);
                    var refused = job == null ? "ไม่พบงานนี้ในรายการของคุณ" : !job.IsCheckIn ? "กรุณาบันทึกเวลาเริ่มงานก่อน" : record(job);
                    if (refused != null)
                        return Results.Json(Mrm(false, refused));
                    if (!job.ReadySteps.Contains(step))
                        job.ReadySteps.Add(step);
                    return Results.Json(Mrm(true, done));
                }
            }

            app.MapPost("/api/closejob/Odometer", (HttpRequest request, Guid outboundRequestId, int odometerStart, int odometerEnd) =>
                Step(request, outboundRequestId, OdometerStep, job =>
                {
                    if (odometerStart <= 0 || odometerEnd < odometerStart)
                        return "เลขไมล์สุดท้ายต้องไม่น้อยกว่าเลขไมล์เริ่มต้น";
                    job.OdometerStart = odometerStart;
                    job.OdometerEnd = odometerEnd;
                    return null;
                }, "บันทึกเลขไมล์สำเร็จ"));

            app.MapPost("/api/closejob/WriteWorksheet", (HttpRequest request, Guid outboundRequestId) =>
                Step(request, outboundRequestId, PaperWorksheetStep, job => null, "บันทึกการเขียน Worksheet สำเร็จ"));

            app.MapGet("/api/closejob/RepeatJobInformationReason", () => state.RepeatReasons);

            // No reason means the customer confirmed the information; a reason records the change asked for.
            app.MapPost("/api/closejob/MerchantChangeInformation", (HttpRequest request, Guid outboundRequestId, string repeatJobInformationReasonId, string merchantChangeInformation) =>
                Step(request, outboundRequestId, ConfirmInfoStep, job =>
                {
                    if (!string.IsNullOrEmpty(repeatJobInformationReasonId) && !state.RepeatReasons.Any(r => r.RepeatJobInformationReasonId.ToString() == repeatJobInformationReasonId))
                        return "ไม่พบเหตุผลการเปลี่ยนแปลงข้อมูล";
                    job.InformationChange = string.IsNullOrEmpty(repeatJobInformationReasonId) ? null : merchantChangeInformation ?? "";
                    return null;
                }, "บันทึกการยืนยันข้อมูลสำเร็จ"));

            app.MapGet("/api/closejob/voc/link", (HttpRequest request, Guid outboundRequestId) =>
            {
                var job = state.Jobs.FirstOrDefault(j => j.OutboundRequestId == outboundRequestId);
                return job == null ? StubServer.Error(404, "ไม่พบงาน")
                    : Results.Json(new { VoiceOfCustomerId = job.OutboundRequestId, BankContactId = Guid.Empty, URLLink = $"https://som.example/voc/{job.JobNo}" });
            });

            app.MapPost("/api/closejob/MerchantLocation", (HttpRequest request, Guid outboundRequestId, double ladtitute, double longtitude) =>
                Step(request, outboundRequestId, LocationStep, job =>
                {
                    job.MerchantLatitude = ladtitute;
                    job.MerchantLongitude = longtitude;
                    return null;
                }, "บันทึกตำแหน่งร้านค้าสำเร็จ"));
        }
    }
}
