/*
 * One equipment line, identified by stock item and category. OldQuantity sits beside Quantity, and
 * IsScanRequire is nullable, unlike the plain IsSerial and IsNewInsert flags.
 */
using System;

namespace DALTAVO.Models
{
    public class Equipment
    {
        public Guid StockItemId { get; set; }
        public Guid StockItemCategoryId { get; set; }
        public string ModelName { get; set; }
        public string PartNo { get; set; }
        public string SerialNo { get; set; }
        public int OldQuantity { get; set; }
        public int Quantity { get; set; }
        public string PhoneNo { get; set; }
        public bool IsSerial { get; set; }
        public bool? IsScanRequire { get; set; }
        public bool IsNewInsert { get; set; }
    }
}
