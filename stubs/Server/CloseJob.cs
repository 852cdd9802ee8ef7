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
