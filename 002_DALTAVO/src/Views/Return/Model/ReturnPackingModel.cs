/*
 * Data shapes for return packings. A packing is itself the list of its return transactions and
 * also carries packing-level fields such as seal number, seal date and status. Each transaction
 * carries item and request ids, job and serial details, and quantities.
 */
using System;
using System.Collections.Generic;

namespace DALTAVO.Views.Return.Model
{
    public class ReturnPackingModel: List<ReturnTransactionModel>
    {
        public Guid? StockPackingId { get; set; }
        public string SealNo { get; set; }
        public DateTime? SealDate { get; set; }
        public string PackingStatus { get; set; }
        public string Operation { get; set; }
        public DateTime? CreateDate { get; set; }

        /// <summary>
        /// Returns the packing itself, not a copy, so adding to Transactions adds to the packing.
        /// </summary>
        public List<ReturnTransactionModel> Transactions { get => this; }
    }

    public class ReturnTransactionModel
    {
        public Guid? RawMaterialReturnId { get; set; }
        public Guid? OrganizationStructureId { get; set; }
        public Guid? OutboundRequestId { get; set; }
        public Guid StockItemCategoryId { get; set; }
        public Guid StockItemId { get; set; }
        public string JobNo { get; set; }
        public string ModelName { get; set; }
        public string SerialNo { get; set; }
        public string PhoneNo { get; set; }
        public int Quantity { get; set; }
        public int QuantityReturn { get; set; }
        public bool IsAutoReceivedFromDelivery { get; set; }
        public bool? IsReturn { get; set; }
    }
}
