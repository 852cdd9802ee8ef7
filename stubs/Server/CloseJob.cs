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

        static readonly Guid UseStep = Guid.Parse("D5684154-2AB3-468C-B60C-0D9179E71D89");
        static readonly Guid OldStep = Guid.Parse("ECCA2285-13A1-414E-8659-EC48CBDA128D");
        static readonly Guid ReturnStep = Guid.Parse("73DCDAF8-F349-466E-837E-E0E6B0DC9084");

        static object Row(ReceivedItem i) => new
        {
            i.ModelName, i.PartNo, i.SerialNo, i.PhoneNo, i.Qty, i.QtyReceived, IsReceived = i.QtyReceived > 0, i.StockItemId,
            i.StockItemCategoryId, i.IsSerial, i.FTP3MelvonorId, i.JobReceiveId,
        };

        static ReceivedItem FromStock(State state, StockItem s, string serial, string phone, int qty) => new ReceivedItem
        {
            StockItemId = s.StockItemId, StockItemCategoryId = s.StockItemCategoryId, PartNo = s.PartNo, IsSerial = s.IsSerial,
            ModelName = state.AssetModels.First(m => m.AssetModelId == s.AssetModelId).Name, SerialNo = serial, PhoneNo = phone, Qty = qty,
        };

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
                        return Results.Json(StubServer.Mrm(false, "ไม่พบงานนี้ในรายการของคุณ"));
                    if (!job.IsCheckOut)
                        return Results.Json(StubServer.Mrm(false, "กรุณาบันทึกเวลาเสร็จงานก่อน"));
                    var missing = state.Steps.Where(s => job.Profile.Contains(s.CloseJobProcessStepId) && s.IsRequire == true && !job.ReadySteps.Contains(s.CloseJobProcessStepId));
                    if (missing.Any())
                        return Results.Json(StubServer.Mrm(false, "ยังไม่ได้ทำ " + string.Join(", ", missing.Select(s => s.StepName))));
                    job.Closed = true;
                    job.JobStatus = "Closed";
                    job.UrgencyStatus = "CLOSED";
                    return Results.Json(StubServer.Mrm(true, "ส่งข้อมูลเพื่อปิดงานสำเร็จ"));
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
                        return Results.Json(StubServer.Mrm(false, refused));
                    if (!job.ReadySteps.Contains(step))
                        job.ReadySteps.Add(step);
                    return Results.Json(StubServer.Mrm(true, done));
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

            Job Own(HttpRequest request, Guid id) =>
                state.Jobs.FirstOrDefault(j => j.OutboundRequestId == id && j.Technician == state.UserOf(request).UserName);

            // Equipment used: what was delivered for the job, until the technician records what was used.
            app.MapGet("/api/closejob/Equipment/Use", (HttpRequest request, Guid outboundRequestId) =>
            {
                var job = Own(request, outboundRequestId);
                if (job == null)
                    return StubServer.Error(404, "ไม่พบงาน");
                var delivered = state.DeliveryJobs.FirstOrDefault(d => d.JobNo == job.JobNo)?.Items
                    .Select(i => FromStock(state, state.StockItems.First(s => s.StockItemId == i.StockItemId), i.SerialNo, i.PhoneNo, i.QtyReceived > 0 ? i.QtyReceived : i.Qty)) ?? Enumerable.Empty<ReceivedItem>();
                return Results.Json((job.UsedItems ?? delivered.ToList()).Select(Row));
            });
            app.MapGet("/api/closejob/Equipment/Old", (HttpRequest request, Guid outboundRequestId) =>
                Own(request, outboundRequestId) is Job job ? Results.Json(job.OldItems.Select(Row)) : StubServer.Error(404, "ไม่พบงาน"));
            app.MapGet("/api/closejob/Equipment/Return", (HttpRequest request, Guid outboundRequest) =>
                Own(request, outboundRequest) is Job job ? Results.Json(job.ReturnItems.Select(Row)) : StubServer.Error(404, "ไม่พบงาน"));

            app.MapPost("/api/closejob/Equipment/Use", (HttpRequest request, Guid outboundRequest, System.Collections.Generic.List<ReceivedItem> items) =>
                Step(request, outboundRequest, UseStep, job => { job.UsedItems = items ?? new System.Collections.Generic.List<ReceivedItem>(); return null; }, "บันทึกอุปกรณ์ที่ใช้สำเร็จ"));
            app.MapPost("/api/closejob/Equipment/Old", (HttpRequest request, Guid outboundRequest, System.Collections.Generic.List<ReceivedItem> items) =>
                Step(request, outboundRequest, OldStep, job => { job.OldItems = items ?? new System.Collections.Generic.List<ReceivedItem>(); return null; }, "บันทึกอุปกรณ์ที่มีอยู่เดิมสำเร็จ"));
            app.MapPost("/api/closejob/Equipment/Return", (HttpRequest request, Guid outboundRequest, System.Collections.Generic.List<ReceivedItem> items) =>
                Step(request, outboundRequest, ReturnStep, job => { job.ReturnItems = items ?? new System.Collections.Generic.List<ReceivedItem>(); return null; }, "บันทึกอุปกรณ์ที่นำกลับสำเร็จ"));
            app.MapPost("/api/closejob/Reset/ReturnItem", (HttpRequest request, Guid outboundRequestId) =>
                Step(request, outboundRequestId, ReturnStep, job => { job.ReturnItems.Clear(); job.ReadySteps.Remove(ReturnStep); return null; }, "ล้างรายการอุปกรณ์ที่นำกลับแล้ว"));

            // The equipment registered at the merchant (assets whose owner is its MID) becomes the job's old items.
            app.MapGet("/api/closejob/equipment/retrieve", (HttpRequest request, Guid outboundRequestId) =>
            {
                lock (state)
                {
                    var job = Own(request, outboundRequestId);
                    if (job == null)
                        return Results.Json(new { Result = false, Message = "ไม่พบงาน", Source = (string)null });
                    var assets = state.Assets.Where(a => a.Owner == job.MerchantId).ToList();
                    job.OldItems = assets.Select(a => FromStock(state, state.StockItems.First(s => s.StockItemId == a.StockItemId), a.SerialNo, a.SimNo, 1)).ToList();
                    return Results.Json(new { Result = assets.Count > 0, Message = assets.Count > 0 ? "ดึงข้อมูลอุปกรณ์เดิมสำเร็จ" : "ไม่พบอุปกรณ์ที่ร้านค้านี้", Source = (string)null });
                }
            });

            // A serial is valid for a job when the stock knows it and it is held by the technician's node or by this merchant.
            app.MapGet("/api/closejob/ValidSerial", (HttpRequest request, Guid outboundRequestId, string type, string sn, string phone) =>
            {
                var user = state.UserOf(request);
                var job = state.Jobs.FirstOrDefault(j => j.OutboundRequestId == outboundRequestId);
                var asset = state.Assets.FirstOrDefault(a => (!string.IsNullOrEmpty(sn) && a.SerialNo == sn) || (!string.IsNullOrEmpty(phone) && a.SimNo == phone));
                string error = asset == null ? $"ไม่พบหมายเลข {sn}{phone} ในระบบ"
                    : asset.Owner != user.OrganizationName && asset.Owner != job?.MerchantId && asset.Owner != user.UserName ? $"หมายเลข {sn}{phone} ไม่ได้อยู่กับคุณหรือร้านค้านี้" : null;
                return Results.Json(new { SN = sn, HOLDERTYPE = asset == null ? null : asset.Owner == job?.MerchantId ? "MERCHANT" : "NODE", OWNERID = asset?.Owner, ERROR = error });
            });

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
