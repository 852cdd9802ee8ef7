/*
 * An asset model entry with brand, code, name and ranking; StockItemCategoryId is nullable, so a
 * model may have no category.
 */
using System;

namespace DALTAVO.Models.Inventory
{
    public class StockItemModel
    {
        public Guid AssetModelId { get; set; }
        public Guid AssetBrandId { get; set; }
        public string Code { get; set; }
        public string Name { get; set; }
        public int? Ranking { get; set; }
        public bool IsDeleted { get; set; }
        public Guid? StockItemCategoryId { get; set; }
        public string TechnicianModel { get; set; }
    }
}
