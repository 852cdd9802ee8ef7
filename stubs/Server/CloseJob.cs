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
