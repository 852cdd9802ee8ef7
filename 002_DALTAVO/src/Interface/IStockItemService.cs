/*
 * Fetches equipment models for a stock item category, looked up by name.
 */
using DALTAVO.Model.CloseJob;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace DALTAVO.Interface {
    public interface IStockItemService {
        Task<List<EquipmentModel>> GetStockItem(string StockItemCategoryName);
    }
}
