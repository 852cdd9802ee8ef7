/*
 * A stock part record with category, status, unit, model and part number. IsSerial and IsSet are
 * plain flags, while MasterModel, IsScanRequire, IsDisable and IsShow are nullable and may be
 * unset rather than false.
 */
using System;

namespace DALTAVO.Models.Inventory
{
    public class StockItemPart
    {
        public Guid StockItemId { get; set; }
        public Guid StockItemCategoryId { get; set; }
        public Guid StockItemStatusId { get; set; }
        public string Description { get; set; }
        public string Manufacture { get; set; }
        public string PartNo { get; set; }
        public Guid UnitId { get; set; }
        public bool IsSerial { get; set; }
        public bool IsSet { get; set; }
        public Guid AssetModelId { get; set; }
        public bool? MasterModel { get; set; }
        public bool? IsScanRequire { get; set; }
        public bool? IsDisable { get; set; }
        public bool? IsShow { get; set; }
    }
}
