// Close-job step endpoints: each records the step's result on the job and marks the step ready.
using System;
using System.Collections.Generic;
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
        static readonly Guid SolutionStep = Guid.Parse("DCCC630D-5666-42F4-98D9-D1E69ABB6DE6");
        static readonly Guid SignatureStep = Guid.Parse("B041FF1B-9879-438E-9597-64C8151874AC");

        static object Row(ReceivedItem i) => new
        {
            i.ModelName, i.PartNo, i.SerialNo, i.PhoneNo, i.Qty, i.QtyReceived, IsReceived = i.QtyReceived > 0, i.StockItemId,
            i.StockItemCategoryId, i.IsSerial, i.FTP3MelvonorId, i.JobReceiveId,
        };

        static ReceivedItem FromStock(State state, StockItem s, string serial, string phone, int qty, int received = 0) => new ReceivedItem
        {
            StockItemId = s.StockItemId, StockItemCategoryId = s.StockItemCategoryId, PartNo = s.PartNo, IsSerial = s.IsSerial,
            ModelName = state.AssetModels.First(m => m.AssetModelId == s.AssetModelId).Name, SerialNo = serial, PhoneNo = phone, Qty = qty, QtyReceived = received,
        };

        public static void MapCloseJob(this WebApplication app, State state)
        {
            // Closing needs the check-out and every required step of the job's profile done.
            app.MapPost("/api/closejob/CloseJob", (HttpRequest request, Guid outboundRequestId) =>
            {
                lock (state)
                {
                    var job = state.JobOf(request, outboundRequestId);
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

            IResult Step(HttpRequest request, Guid id, Guid step, Func<Job, string> record, string done, bool ready = true)
            {
                lock (state)
                {
                    var job = state.JobOf(request, id);
                    var refused = job == null ? "ไม่พบงานนี้ในรายการของคุณ" : !job.IsCheckIn ? "กรุณาบันทึกเวลาเริ่มงานก่อน" : record(job);
                    if (refused != null)
                        return Results.Json(StubServer.Mrm(false, refused));
                    if (!ready)
                        job.ReadySteps.Remove(step);
                    else if (!job.ReadySteps.Contains(step))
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

            // Equipment used: what was delivered for the job, until the technician records what was used.
            app.MapGet("/api/closejob/Equipment/Use", (HttpRequest request, Guid outboundRequestId) =>
            {
                var job = state.JobOf(request, outboundRequestId);
                if (job == null)
                    return StubServer.Error(404, "ไม่พบงาน");
                var delivered = state.DeliveryJobs.FirstOrDefault(d => d.JobNo == job.JobNo)?.Items
                    .Select(i => FromStock(state, state.StockItems.First(s => s.StockItemId == i.StockItemId), i.SerialNo, i.PhoneNo, i.QtyReceived > 0 ? i.QtyReceived : i.Qty)) ?? Enumerable.Empty<ReceivedItem>();
                return Results.Json((job.UsedItems ?? delivered.ToList()).Select(Row));
            });
            app.MapGet("/api/closejob/Equipment/Old", (HttpRequest request, Guid outboundRequestId) =>
                state.JobOf(request, outboundRequestId) is Job job ? Results.Json(job.OldItems.Select(Row)) : StubServer.Error(404, "ไม่พบงาน"));
            app.MapGet("/api/closejob/Equipment/Return", (HttpRequest request, Guid outboundRequest) =>
                state.JobOf(request, outboundRequest) is Job job ? Results.Json(job.ReturnItems.Select(Row)) : StubServer.Error(404, "ไม่พบงาน"));

            // Each row sent is kept as the reads answer it: OldQty is the row's quantity, Qty the quantity received.
            string Record(List<EquipmentRow> rows, Action<List<ReceivedItem>> keep)
            {
                rows ??= new List<EquipmentRow>();
                if (rows.Any(r => !state.StockItems.Any(s => s.StockItemId == r.StockItemId)))
                    return "ไม่พบสินค้าในระบบ";
                keep(rows.Select(r => FromStock(state, state.StockItems.First(s => s.StockItemId == r.StockItemId), r.SerialNo, r.PhoneNo, r.OldQty, r.Qty)).ToList());
                return null;
            }
            app.MapPost("/api/closejob/Equipment/Use", (HttpRequest request, Guid outboundRequest, List<EquipmentRow> items) =>
                Step(request, outboundRequest, UseStep, job => Record(items, i => job.UsedItems = i), "บันทึกอุปกรณ์ที่ใช้สำเร็จ"));
            app.MapPost("/api/closejob/Equipment/Old", (HttpRequest request, Guid outboundRequest, List<EquipmentRow> items) =>
                Step(request, outboundRequest, OldStep, job => Record(items, i => job.OldItems = i), "บันทึกอุปกรณ์ที่มีอยู่เดิมสำเร็จ"));
            app.MapPost("/api/closejob/Equipment/Return", (HttpRequest request, Guid outboundRequest, List<EquipmentRow> items) =>
                Step(request, outboundRequest, ReturnStep, job => Record(items, i => job.ReturnItems = i), "บันทึกอุปกรณ์ที่นำกลับสำเร็จ"));
            // A reset empties what was taken back and leaves that step to be done again.
            app.MapPost("/api/closejob/Reset/ReturnItem", (HttpRequest request, Guid outboundRequestId) =>
                Step(request, outboundRequestId, ReturnStep, job => { job.ReturnItems.Clear(); return null; }, "ล้างรายการอุปกรณ์ที่นำกลับแล้ว", ready: false));

            // The equipment registered at the merchant (assets whose owner is its MID) becomes the job's old items.
            app.MapGet("/api/closejob/equipment/retrieve", (HttpRequest request, Guid outboundRequestId) =>
            {
                lock (state)
                {
                    var job = state.JobOf(request, outboundRequestId);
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

            // Operation result: the solutions of the job's type, the overdue reasons, incomplete groups and tasks, and what the job holds.
            app.MapGet("/api/closejob/OffOnsiteReason", (Guid outboundRequestId) =>
            {
                var job = state.Jobs.FirstOrDefault(j => j.OutboundRequestId == outboundRequestId);
                return state.OnsiteReasons.Where(r => r.JobType == null || r.JobType == job?.JobType).OrderBy(r => r.Ranking)
                    .Select(r => new { OnsiteReasonId = r.Id, OnsiteReasonName = r.Name, OnsiteReasonTypeName = r.TypeName, r.Ranking, r.IsComplete });
            });
            app.MapGet("/api/closejob/OffOnsiteReason/Parameter", (Guid onsiteReasonId) => Reason.FieldRows(state.OnsiteReasons.FirstOrDefault(r => r.Id == onsiteReasonId), null));
            app.MapGet("/api/closejob/OverSlaReason", () => state.OverSlaReasons.OrderBy(r => r.Ranking).Select(r => new { OverSLAReasonId = r.Id, r.Name, r.Ranking }));
            app.MapGet("/api/closejob/OverSlaReason/Parameter", (Guid overSLAReasonId) => Reason.FieldRows(state.OverSlaReasons.FirstOrDefault(r => r.Id == overSLAReasonId), null));
            app.MapGet("/api/closejob/Incompletegroup", () => state.IncompleteGroups.OrderBy(r => r.Ranking).Select(r => new { InCompleteGroupId = r.Id, r.Name, r.Ranking }));
            app.MapGet("/api/closejob/OperationTask", (HttpRequest request, Guid outboundRequestId) =>
                state.JobOf(request, outboundRequestId) is Job job
                    ? Results.Json(state.OperationTasks.Where(t => t.JobType == job.JobType).OrderBy(t => t.Ranking).Select(t => new
                    {
                        job.OutboundRequestId, OperationTaskListConfigId = t.Id, t.Ranking, ProfileName = job.JobType, TaskName = t.Name,
                        UserData = job.Tasks.Contains(t.Id) ? "True" : null,
                    }))
                    : StubServer.Error(404, "ไม่พบงาน"));
            app.MapGet("/api/closejob/OperationResult", (HttpRequest request, Guid outboundRequestId) =>
                state.JobOf(request, outboundRequestId) is Job job
                    ? Results.Json(new
                    {
                        job.OnsiteReasonId, OnCallReasonId = job.CallReasonId, job.InCompleteGroupId, job.OverSLAReasonId,
                        OffOnsiteReason = Reason.FieldRows(state.OnsiteReasons.FirstOrDefault(r => r.Id == job.OnsiteReasonId), job),
                        OverSlaReason = Reason.FieldRows(state.OverSlaReasons.FirstOrDefault(r => r.Id == job.OverSLAReasonId), job),
                        Communication = (object)job.Communication ?? new { },
                    })
                    : StubServer.Error(404, "ไม่พบงาน"));

            // An overdue job needs an overdue reason, and every required field of both reasons a value.
            app.MapPost("/api/closejob/OperationResult", (HttpRequest request, Guid outboundRequestId, Guid offOnsiteReasonId, string overSLAReasonId, string inCompleteGroupId, bool isComplete, OperationBody body) =>
                Step(request, outboundRequestId, SolutionStep, job =>
                {
                    var reason = state.OnsiteReasons.FirstOrDefault(r => r.Id == offOnsiteReasonId);
                    var overdue = state.OverSlaReasons.FirstOrDefault(r => Guid.TryParse(overSLAReasonId, out var id) && r.Id == id);
                    var values = (body?.OffOnsiteParameters ?? new List<FieldValue>()).Select(v => (Id: v.AdditionalRequireFieldConfigId, v.Value))
                        .Concat((body?.OverSlaParameters ?? new List<FieldValue>()).Select(v => (Id: v.OverSLAReasonAdditionalRequireFieldConfigId, v.Value)))
                        .GroupBy(v => v.Id).ToDictionary(g => g.Key, g => g.Last().Value);
                    var missing = reason?.Fields.Concat(overdue?.Fields ?? new List<AdditionalField>())
                        .FirstOrDefault(f => f.IsRequire && string.IsNullOrWhiteSpace(values.GetValueOrDefault(f.AdditionalRequireFieldConfigId)));
                    if (reason == null)
                        return "ไม่พบ Solution";
                    if (job.UrgencyStatus.ToUpper().Contains("OVERDUE") && overdue == null)
                        return "กรุณาเลือก Overdue Reason";
                    if (missing != null)
                        return "กรุณาระบุ " + missing.LabelName;
                    job.OnsiteReasonId = reason.Id;
                    job.SolutionName = reason.Name;
                    job.OverSLAReasonId = overdue?.Id;
                    job.InCompleteGroupId = Guid.TryParse(inCompleteGroupId, out var group) ? group : (Guid?)null;
                    job.IsComplete = isComplete;
                    job.Values = values;
                    job.Communication = body?.Communication;
                    job.Tasks = (body?.OperationTaskItemList ?? new List<TaskValue>()).Where(t => t.UserData != null).Select(t => t.OperationTaskListConfigId).ToList();
                    return null;
                }, "บันทึกผลการดำเนินงานสำเร็จ"));

            // The customer's signature (or the photo of the person who received the work); with none sent,
            // the signature given for another job of the same merchant.
            app.MapGet("/api/closejob/Signature", (HttpRequest request, Guid outboundRequestId) =>
                state.JobOf(request, outboundRequestId) is Job job ? Results.Json(job.Signature) : StubServer.Error(404, "ไม่พบงาน"));
            app.MapPost("/api/closejob/Signature", (HttpRequest request, Guid outboundRequestId, string signatureName, SignatureBody body) =>
                Step(request, outboundRequestId, SignatureStep, job =>
                {
                    var other = state.Jobs.LastOrDefault(j => j != job && j.MerchantId == job.MerchantId && j.Signature != null);
                    if (string.IsNullOrEmpty(body?.Signature) && other == null)
                        return "ไม่พบลายมือชื่อจากงานอื่นของร้านค้านี้";
                    job.Signature = string.IsNullOrEmpty(body?.Signature) ? other.Signature : body.Signature;
                    job.SignatureName = string.IsNullOrEmpty(body?.Signature) ? other.SignatureName : body.SignatureName ?? signatureName;
                    job.MerchantUnsatify = body?.MerchantUnsatify;
                    job.IsSignature = true;
                    job.WorksheetKey ??= "WS" + Guid.NewGuid().ToString("N").Substring(0, 6).ToUpper();
                    return null;
                }, "บันทึกลายมือชื่อสำเร็จ"));

            // The point recorded by the location step; none (nulls) until it is recorded.
            app.MapGet("/api/closejob/MerchantLocation", (HttpRequest request, Guid outboundRequestId) =>
                state.JobOf(request, outboundRequestId) is Job job
                    ? Results.Json(new
                    {
                        job.OutboundRequestId,
                        Ladtitude = job.ReadySteps.Contains(LocationStep) ? job.MerchantLatitude : null,
                        Longitude = job.ReadySteps.Contains(LocationStep) ? job.MerchantLongitude : null,
                    })
                    : StubServer.Error(404, "ไม่พบงาน"));
            app.MapPost("/api/closejob/MerchantLocation", (HttpRequest request, Guid outboundRequestId, double ladtitute, double longtitude) =>
                Step(request, outboundRequestId, LocationStep, job =>
                {
                    job.MerchantLatitude = ladtitute;
                    job.MerchantLongitude = longtitude;
                    return null;
                }, "บันทึกตำแหน่งร้านค้าสำเร็จ"));
        }
    }

    public class EquipmentRow
    {
        public Guid StockItemId { get; set; }
        public string SerialNo { get; set; }
        public string PhoneNo { get; set; }
        public int OldQty { get; set; }
        public int Qty { get; set; }
    }

    public class FieldValue
    {
        public Guid AdditionalRequireFieldConfigId { get; set; }
        public Guid OverSLAReasonAdditionalRequireFieldConfigId { get; set; }
        public string Value { get; set; }
    }

    public class TaskValue
    {
        public Guid OperationTaskListConfigId { get; set; }
        public string UserData { get; set; }
    }

    public class OperationBody
    {
        public List<FieldValue> OffOnsiteParameters { get; set; }
        public List<FieldValue> OverSlaParameters { get; set; }
        public System.Text.Json.JsonElement? Communication { get; set; }
        public List<TaskValue> OperationTaskItemList { get; set; }
    }

    public class SignatureBody
    {
        public string Signature { get; set; }
        public string SignatureName { get; set; }
        public string MerchantUnsatify { get; set; }
    }
}
