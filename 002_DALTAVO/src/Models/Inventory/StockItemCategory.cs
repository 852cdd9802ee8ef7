/*
 * A stock category; ParentId links to a parent category and is null when there is none, and IsItem
 * is nullable, unlike IsSerial.
 */
using System;

namespace DALTAVO.Models.Inventory
{
    public class StockItemCategory
    {
        public Guid StockItemCategoryId { get; set; }
        public Guid? ParentId { get; set; }
        public string Name { get; set; }
        public int? Ranking { get; set; }
        public bool IsDeleted { get; set; }
        public bool? IsItem { get; set; }
        public bool IsSerial { get; set; }
    }
}
