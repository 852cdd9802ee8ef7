// Returns: the equipment each technician holds, his draft and confirmed return documents, the
// return packings; the backpack apps (products, stock per owner, officers) and the announcements.
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace DALTAVO.Server
{
    /// <summary>A piece of equipment a technician holds, until it is returned in a document and packed.</summary>
    public class HeldItem
    {
        public Guid RawMaterialReturnId { get; set; }
        public string Technician { get; set; }
        public Guid? OutboundRequestId { get; set; }
        public string JobId { get; set; }
        public string TypeOfJob { get; set; }
        public Guid StockItemId { get; set; }
        public string ModelName { get; set; }
        public string PartNo { get; set; }
        public string SerialNo { get; set; }
        public string PhoneNo { get; set; }
        public int Quantity { get; set; }
        public DateTime? HolderDate { get; set; }
        public Guid? MaterialReturnDocId { get; set; }
        public Guid? MaterialReturnDocDetailId { get; set; }
        public Guid? StockPackingId { get; set; }
    }

    public class ReturnDoc
    {
        public Guid MaterialReturnDocId { get; set; }
        public string MaterialReturnDocNo { get; set; }
        public string Technician { get; set; }
        public DateTime CreateDate { get; set; }
        /// <summary>Null while it is a draft.</summary>
        public Guid? ReturnStatusId { get; set; }
        public string ReceivedBy { get; set; }
    }

    public class Packing
    {
        public Guid StockPackingId { get; set; }
        public string SealNo { get; set; }
        public DateTime SealDate { get; set; }
        public string PackingStatus { get; set; }
        public List<PackedItem> Items { get; set; } = new List<PackedItem>();
    }

    public class PackedItem
    {
        public Guid? RawMaterialReturnId { get; set; }
        public string JobNo { get; set; }
        public string ModelName { get; set; }
        public string SerialNo { get; set; }
        public string PhoneNo { get; set; }
        public int Quantity { get; set; }
        public int QuantityReturn { get; set; }
    }

    public class Product
    {
        public Guid ProductId { get; set; }
        public string ProductCode { get; set; }
        public string ProductName { get; set; }
        /// <summary>Stock by owner's ContactId.</summary>
        public Dictionary<Guid, int> Stock { get; set; } = new Dictionary<Guid, int>();
        public List<string> Installations { get; set; } = new List<string>();
    }

    public class Announcement
    {
        public Guid CorpCommunicationId { get; set; }
        public string CorpCommuncationTypeName { get; set; }
        public string Subject { get; set; }
        public DateTime StartDate { get; set; }
        public string BodyHTML { get; set; }
    }

    public static class Returns
    {
        public static readonly Guid WaitingForNode = Guid.Parse("8ca36e9b-cda0-485c-a103-c4d83c71e25a");

        public static void MapReturns(this WebApplication app, State state)
        {
            object Row(HeldItem i) => new
            {
                i.RawMaterialReturnId, i.MaterialReturnDocDetailId, i.MaterialReturnDocId, i.OutboundRequestId, i.StockItemId, i.JobId, i.TypeOfJob,
                i.ModelName, i.PartNo, i.SerialNo, i.PhoneNo, i.Quantity, QuantityReturn = i.Quantity, i.HolderDate,
            };
            object Doc(ReturnDoc d) => new
            {
                d.MaterialReturnDocId, d.MaterialReturnDocNo, d.CreateDate, d.ReturnStatusId, d.ReceivedBy,
                Quantity = state.HeldItems.Count(i => i.MaterialReturnDocId == d.MaterialReturnDocId),
                TechnicianName = state.FindUser(d.Technician)?.FullName, NodeName = state.FindUser(d.Technician)?.OrganizationName,
            };
            ReturnDoc Draft(HttpRequest request) =>
                state.ReturnDocs.FirstOrDefault(d => d.Technician == state.UserOf(request).UserName && d.ReturnStatusId == null);

            // What the technician holds and has not put in a document yet.
            app.MapGet("/v2/return/items", (HttpRequest request) =>
                state.HeldItems.Where(i => i.Technician == state.UserOf(request).UserName && i.MaterialReturnDocId == null).Select(Row));

            // The technician's draft, made when he has none.
            app.MapPost("/v2/return/docs", (HttpRequest request) =>
            {
                lock (state)
                {
                    var draft = Draft(request);
                    if (draft == null)
                        state.ReturnDocs.Add(draft = new ReturnDoc
                        {
                            MaterialReturnDocId = Guid.NewGuid(), Technician = state.UserOf(request).UserName, CreateDate = DateTime.Now,
                            MaterialReturnDocNo = $"RD{DateTime.Today:yyMM}-{state.ReturnDocs.Count + 1:0000}",
                        });
                    return Doc(draft);
                }
            });
            app.MapPost("/v2/return/docs/{id:guid}", (HttpRequest request, Guid id, List<HeldItem> items) =>
            {
                lock (state)
                {
                    if (Draft(request)?.MaterialReturnDocId != id)
                        return StubServer.Error(500, "ไม่พบแบบร่างใบคืนของนี้");
                    foreach (var held in state.HeldItems.Where(h => h.Technician == state.UserOf(request).UserName && h.MaterialReturnDocId == null
                        && items.Any(i => i.RawMaterialReturnId == h.RawMaterialReturnId)))
                    {
                        held.MaterialReturnDocId = id;
                        held.MaterialReturnDocDetailId = Guid.NewGuid();
                    }
                    return Results.Json(true);
                }
            });

            // The draft, its rows, taking a row out and confirming it.
            app.MapGet("/v2/return/docs/latest", (HttpRequest request) => Draft(request) is ReturnDoc draft ? Doc(draft) : null);
            app.MapGet("/v2/return/docs/{id:guid}", (Guid id) => state.HeldItems.Where(i => i.MaterialReturnDocId == id).Select(Row));
            app.MapGet("/v2/return/docs/{detailId:guid}/{rawId:guid}/delete", (HttpRequest request, Guid detailId, Guid rawId) =>
            {
                lock (state)
                {
                    var held = state.HeldItems.FirstOrDefault(i => i.MaterialReturnDocDetailId == detailId && i.RawMaterialReturnId == rawId);
                    if (held == null || held.MaterialReturnDocId != Draft(request)?.MaterialReturnDocId)
                        return StubServer.Error(500, "ลบได้เฉพาะรายการในแบบร่างใบคืนของ");
                    held.MaterialReturnDocId = held.MaterialReturnDocDetailId = null;
                    return Results.Json(true);
                }
            });
            app.MapPost("/v2/return/docs/{id:guid}/confirm", (HttpRequest request, Guid id) =>
            {
                lock (state)
                {
                    var draft = Draft(request);
                    if (draft?.MaterialReturnDocId != id)
                        return StubServer.Error(500, "ไม่พบแบบร่างใบคืนของนี้");
                    if (!state.HeldItems.Any(i => i.MaterialReturnDocId == id))
                        return StubServer.Error(500, "แบบร่างใบคืนของยังไม่มีรายการ");
                    draft.ReturnStatusId = WaitingForNode;
                    return Results.Json(true);
                }
            });

            // The confirmed documents, newest first; a search matches the document no., a serial or a job no. in it.
            app.MapGet("/v2/return/docs", (HttpRequest request, string search) =>
                state.ReturnDocs.Where(d => d.Technician == state.UserOf(request).UserName && d.ReturnStatusId != null
                        && (string.IsNullOrEmpty(search) || d.MaterialReturnDocNo.Contains(search, StringComparison.OrdinalIgnoreCase)
                            || state.HeldItems.Any(i => i.MaterialReturnDocId == d.MaterialReturnDocId && (i.SerialNo == search || i.JobId == search))))
                    .OrderByDescending(d => d.CreateDate).Select(Doc));

            // Equipment returned in a confirmed document and not packed yet, by job no. or serial.
            app.MapGet("/api/delivery/return/search", (string text) =>
                state.HeldItems.Where(i => i.StockPackingId == null && (i.JobId == text || i.SerialNo == text)
                        && state.ReturnDocs.Any(d => d.MaterialReturnDocId == i.MaterialReturnDocId && d.ReturnStatusId != null))
                    .Select(i => new { i.RawMaterialReturnId, i.OutboundRequestId, i.StockItemId, JobNo = i.JobId, i.ModelName, i.SerialNo, i.PhoneNo, i.Quantity, QuantityReturn = i.Quantity }));
            app.MapGet("/api/delivery/return/pack", () =>
                state.Packings.OrderByDescending(p => p.SealDate).Select(p => new { p.StockPackingId, p.PackingStatus, p.SealNo, p.SealDate }));
            app.MapPost("/api/delivery/return", (List<PackedItem> items) =>
            {
                lock (state)
                {
                    if (items == null || items.Count == 0)
                        return StubServer.Error(400, "ไม่มีรายการ");
                    var packing = new Packing
                    {
                        StockPackingId = Guid.NewGuid(), SealNo = $"PK{DateTime.Today:yyMM}-{state.Packings.Count + 1:0000}", SealDate = DateTime.Now,
                        PackingStatus = "รอส่ง", Items = items,
                    };
                    foreach (var held in state.HeldItems.Where(h => items.Any(i => i.RawMaterialReturnId == h.RawMaterialReturnId)))
                        held.StockPackingId = packing.StockPackingId;
                    state.Packings.Add(packing);
                    return Results.Json(StubServer.Mrm(true, "สร้าง Packing คืนของสำเร็จ"));
                }
            });

            // Apps: the products, the caller's backpack, installing from it and assigning stock to an officer.
            app.MapGet("/api/inventory/products", () => state.Products.Select(p => new { p.ProductId, p.ProductCode, p.ProductName }));
            app.MapGet("/api/inventory/backpack", (HttpRequest request) =>
            {
                var owner = state.UserOf(request).ContactId;
                return state.Products.Where(p => p.Stock.GetValueOrDefault(owner) > 0)
                    .Select(p => new { p.ProductId, p.ProductName, p.ProductCode, OwnerId = owner, Quantity = p.Stock[owner] });
            });
            app.MapPost("/api/inventory/backpack", async (string type, Guid productId, Guid ownerId, int qty, HttpRequest request) =>
            {
                var details = type == "use" && request.HasJsonContentType() ? await request.ReadFromJsonAsync<List<Dictionary<string, string>>>() : null;
                lock (state)
                {
                    var product = state.Products.FirstOrDefault(p => p.ProductId == productId);
                    var held = product?.Stock.GetValueOrDefault(ownerId) ?? 0;
                    var refused = product == null ? "ไม่พบอุปกรณ์" : qty <= 0 ? "จำนวนต้องมากกว่า 0"
                        : type == "use" && held < qty ? "อุปกรณ์ในกระเป๋าไม่พอ"
                        : type == "add" && !state.Users.Any(u => u.ContactId == ownerId) ? "ไม่พบช่าง" : null;
                    if (refused != null)
                        return Results.Json(new { Result = false, Message = refused });
                    product.Installations.AddRange(details?.Select(d => d.GetValueOrDefault("MerchantName")) ?? Enumerable.Empty<string>());
                    product.Stock[ownerId] = held + (type == "use" ? -qty : qty);
                    return Results.Json(new { Result = true, Message = type == "use" ? "บันทึกการติดตั้งสำเร็จ" : "มอบหมายอุปกรณ์สำเร็จ" });
                }
            });
            app.MapGet("/api/organization/officer", () => state.Users.Select(u => new
            {
                u.ContactId, OfficerId = u.ContactId, Name = u.FullName, u.OrganizationName, u.Position,
            }));

            // C-1
            app.MapPost("/api/announcement/get", () => state.Announcements);
        }
    }
}
