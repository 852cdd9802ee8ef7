// Delivery, job-holder and stock-item endpoints: parcels by AWB, the jobs in them with their items,
// what was received, the holder's jobs, and the stock catalogue (categories, models, parts, serials).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace DALTAVO.Server
{
    public class Parcel
    {
        public Guid SGSDeliveryId { get; set; }
        public string AWBNumber { get; set; }
        public string NodeName { get; set; }
        public DateTime? DeliveryDate { get; set; }
        public string DeliveryStatus { get; set; }
        public List<string> Jobs { get; set; } = new List<string>();
    }

    public class ReceiveItem
    {
        public Guid FTP3MelvonorId { get; set; } = Guid.NewGuid();
        public Guid StockItemId { get; set; }
        public Guid? StockItemCategoryId { get; set; }
        public string ModelName { get; set; }
        public string PartNo { get; set; }
        public string SerialNo { get; set; }
        public string PhoneNo { get; set; }
        public int Qty { get; set; }
        public int QtyReceived { get; set; }
        public bool IsReceived { get; set; }
        public bool IsSerial { get; set; }
        public bool IsScanRequire { get; set; }
        public bool IsNewInsert { get; set; }
    }

    public class DeliveryJob
    {
        public Guid JobReceiveId { get; set; } = Guid.NewGuid();
        public string JobNo { get; set; }
        public string TID { get; set; }
        public string MID { get; set; }
        public string Bank { get; set; }
        public string Reason { get; set; }
        public bool IsComplete { get; set; }
        public DateTime? ReceivedDate { get; set; }
        public string ReceivedBy { get; set; }
        public string Holder { get; set; }
        public DateTime? CommitDate { get; set; }
        public List<ReceiveItem> Items { get; set; } = new List<ReceiveItem>();
    }

    public class StockItem
    {
        public Guid StockItemId { get; set; }
        public Guid StockItemCategoryId { get; set; }
        public Guid AssetModelId { get; set; }
        public string PartNo { get; set; }
        public string Description { get; set; }
        public bool IsSerial { get; set; }
        public bool IsScanRequire { get; set; }
    }

    public class Category
    {
        public Guid StockItemCategoryId { get; set; }
        public string Name { get; set; }
        public bool IsSerial { get; set; }
    }

    public class AssetModel
    {
        public Guid AssetModelId { get; set; }
        public Guid StockItemCategoryId { get; set; }
        public string Name { get; set; }
    }

    public class Asset
    {
        public string SerialNo { get; set; }
        public string SimNo { get; set; }
        public Guid StockItemId { get; set; }
        public string Owner { get; set; }
        public string TerminalId { get; set; }
    }

    public static class Delivery
    {
        public static void MapDelivery(this WebApplication app, State state)
        {
            string Node(HttpRequest request) => state.UserOf(request).OrganizationName;

            app.MapPost("/api/delivery/receive", (HttpRequest request) =>
                state.Parcels.Where(p => p.NodeName == Node(request)).Select(p => new { p.SGSDeliveryId, p.AWBNumber, p.NodeName, p.DeliveryDate, p.DeliveryStatus }));

            // A waiting parcel of the node is picked up; anything else is refused.
            app.MapPost("/api/delivery/packaging", (HttpRequest request, string awbNumber) =>
            {
                lock (state)
                {
                    var parcel = state.Parcels.FirstOrDefault(p => p.AWBNumber == awbNumber && p.NodeName == Node(request));
                    if (parcel == null || parcel.DeliveryStatus != "รอ")
                        return Results.Text("false");
                    parcel.DeliveryStatus = "รับแล้ว";
                    return Results.Text("true");
                }
            });

            app.MapPost("/api/delivery/job", (HttpRequest request, Guid pelsaraDeliveryId) =>
            {
                var parcel = state.Parcels.FirstOrDefault(p => p.SGSDeliveryId == pelsaraDeliveryId && p.NodeName == Node(request));
                return (parcel?.Jobs ?? new List<string>()).Select(no => state.DeliveryJobs.First(j => j.JobNo == no))
                    .Select(j => new { j.JobNo, JobStatus = j.IsComplete ? "รับแล้ว" : "รอรับ", JobRemark = j.Reason });
            });

            app.MapPost("/api/delivery/JobDetail", (string jobNo) =>
            {
                var job = state.DeliveryJobs.FirstOrDefault(j => j.JobNo == jobNo);
                if (job == null)
                    return StubServer.Error(404, "ไม่พบงาน " + jobNo);
                return Results.Json(new
                {
                    job.JobNo, job.TID, job.MID, job.Bank, job.Reason, job.IsComplete,
                    ReceiveItems = job.Items.Select(i => new
                    {
                        i.ModelName, i.SerialNo, i.PartNo, i.Qty, i.QtyReceived, i.IsReceived, i.StockItemCategoryId, i.IsScanRequire, i.IsSerial,
                        i.FTP3MelvonorId, FTP3SanminaId = i.FTP3MelvonorId, job.JobReceiveId, i.PhoneNo, i.IsNewInsert, i.StockItemId,
                    }),
                });
            });

            // Records what was received; at least one item must have a quantity.
            app.MapPost("/api/delivery/confirmreceive", (HttpRequest request, DeliveryConfirm confirm) =>
            {
                var items = confirm?.ItemReceive ?? new List<ReceivedItem>();
                lock (state)
                {
                    var job = state.DeliveryJobs.FirstOrDefault(j => items.Any(i => i.JobReceiveId == j.JobReceiveId));
                    if (job == null)
                        return Results.Json(StubServer.Mrm(false, "ไม่พบงานที่รับสินค้า"));
                    if (job.IsComplete)
                        return Results.Json(StubServer.Mrm(false, "งานนี้ยืนยันรับสินค้าแล้ว"));
                    if (!items.Any(i => i.QtyReceived > 0))
                        return Results.Json(StubServer.Mrm(false, "กรุณาระบุจำนวนที่รับ"));
                    foreach (var i in items)
                    {
                        var item = job.Items.FirstOrDefault(x => x.FTP3MelvonorId == i.FTP3MelvonorId);
                        if (item == null)
                            job.Items.Add(item = new ReceiveItem { IsNewInsert = true, Qty = i.Qty, StockItemId = i.StockItemId, StockItemCategoryId = i.StockItemCategoryId ?? state.StockItems.FirstOrDefault(s => s.StockItemId == i.StockItemId)?.StockItemCategoryId, ModelName = i.ModelName, PartNo = i.PartNo, IsSerial = i.IsSerial });
                        item.QtyReceived = i.QtyReceived;
                        item.IsReceived = i.QtyReceived > 0;
                        item.SerialNo = i.SerialNo ?? item.SerialNo;
                        item.PhoneNo = i.PhoneNo ?? item.PhoneNo;
                    }
                    job.Reason = confirm.Reason ?? job.Reason;
                    job.IsComplete = true;
                    job.ReceivedDate = DateTime.Today;
                    job.ReceivedBy = state.UserOf(request).UserName;
                    job.Holder = Node(request);
                    return Results.Json(StubServer.Mrm(true, "ยืนยันรับสินค้าสำเร็จ"));
                }
            });

            app.MapPost("/api/delivery/DeliveryComplete", (HttpRequest request, JsonElement date) =>
            {
                var day = DateTime.ParseExact(date.GetString(), "MM/dd/yyyy", CultureInfo.InvariantCulture);
                return state.DeliveryJobs.Where(j => j.IsComplete && j.ReceivedDate == day && j.Holder != null)
                    .Select(j => new { j.JobReceiveId, j.JobNo, j.TID, j.MID, j.CommitDate, TechnicianHold = state.FindUser(j.Holder)?.FullName ?? j.Holder, NodeName = Node(request) });
            });

            // The holder's jobs are those received into the user's node and not yet withdrawn.
            app.MapPost("/api/Holder/GetJob", (HttpRequest request) =>
                state.DeliveryJobs.Where(j => j.IsComplete && j.Holder == Node(request))
                    .Select(j => new { j.JobReceiveId, j.JobNo, CommitDate = j.CommitDate?.ToString("dd/MM/yyyy") }));

            app.MapPost("/api/holder/takejob", (HttpRequest request, string jobNo) =>
            {
                lock (state)
                {
                    var job = state.DeliveryJobs.FirstOrDefault(j => j.JobNo == jobNo?.Trim() && j.IsComplete && j.Holder == Node(request));
                    if (job == null)
                        return Results.Json(StubServer.Mrm(false, $"ไม่พบงาน {jobNo} ในรายการที่เบิกได้"));
                    job.Holder = state.UserOf(request).UserName;
                    return Results.Json(StubServer.Mrm(true, "ยืนยันการเบิกเครื่องสำเร็จ"));
                }
            });

            app.MapGet("/api/stockitem", (string stockitemcategoryname) =>
            {
                var category = state.Categories.FirstOrDefault(c => c.Name == stockitemcategoryname);
                return state.StockItems.Where(s => category == null || s.StockItemCategoryId == category.StockItemCategoryId).Select(s => new
                {
                    s.StockItemCategoryId, s.StockItemId, s.PartNo, ModelName = state.AssetModels.FirstOrDefault(m => m.AssetModelId == s.AssetModelId)?.Name,
                    s.IsSerial, s.IsScanRequire, IsNewInsert = true,
                });
            });

            app.MapGet("/api/inventory/category", () => state.Categories.Select(c => new { c.StockItemCategoryId, c.Name, c.IsSerial, IsItem = true }));

            app.MapGet("/api/inventory/model", (Guid categoryId) =>
                state.AssetModels.Where(m => m.StockItemCategoryId == categoryId).Select(m => new { m.AssetModelId, m.Name, Code = m.Name, m.StockItemCategoryId }));

            app.MapGet("/api/inventory/part", (Guid? categoryId, Guid? modelId) =>
                state.StockItems.Where(s => modelId != null ? s.AssetModelId == modelId : s.StockItemCategoryId == categoryId)
                    .Select(s => new { s.StockItemId, s.StockItemCategoryId, s.Description, s.PartNo, s.IsSerial, s.AssetModelId, s.IsScanRequire }));

            app.MapGet("/api/inventory/serial", (Guid type, string sn, string phone) =>
            {
                var asset = state.Assets.FirstOrDefault(a => (!string.IsNullOrEmpty(sn) && a.SerialNo == sn) || (!string.IsNullOrEmpty(phone) && a.SimNo == phone));
                var item = asset == null ? null : state.StockItems.First(s => s.StockItemId == asset.StockItemId);
                if (item == null || item.StockItemCategoryId != type)
                    return StubServer.Error(404, "ไม่พบหมายเลขนี้");
                var category = state.Categories.First(c => c.StockItemCategoryId == item.StockItemCategoryId);
                var merchant = state.Jobs.Any(j => j.MerchantId == asset.Owner);
                return Results.Json(new
                {
                    item.StockItemCategoryId, CategoryName = category.Name, item.StockItemId, item.AssetModelId,
                    ModelName = state.AssetModels.First(m => m.AssetModelId == item.AssetModelId).Name, item.PartNo,
                    asset.SerialNo, asset.SimNo, asset.Owner, item.IsSerial, Quantity = 1,
                    HolderType = merchant ? "MER" : null, MerchantId = merchant ? asset.Owner : null, asset.TerminalId,
                });
            });
        }
    }

    public class ReceivedItem
    {
        public string ModelName { get; set; }
        public string PartNo { get; set; }
        public string SerialNo { get; set; }
        public string PhoneNo { get; set; }
        public int Qty { get; set; }
        public int QtyReceived { get; set; }
        public Guid? FTP3MelvonorId { get; set; }
        public Guid? JobReceiveId { get; set; }
        public Guid? StockItemCategoryId { get; set; }
        public Guid StockItemId { get; set; }
        public bool IsSerial { get; set; }
    }

    public class DeliveryConfirm
    {
        public List<ReceivedItem> ItemReceive { get; set; }
        public string Reason { get; set; }
    }
}
