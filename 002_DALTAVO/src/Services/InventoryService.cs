/*
 * Queries the inventory API for item categories, the models in a category, parts, and a single
 * item by serial number. Each method builds one RestClientAsync request against App.Server with
 * App.Token in the Authorization header and returns the deserialized result directly. Nothing
 * catches exceptions, so any exception from the request reaches the caller as thrown.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using DALTAVO.Models.Inventory;

namespace DALTAVO.Services
{
    public class InventoryService : IDisposable
    {
        private readonly HttpClientSingleton _http;

        public InventoryService()
        {
            _http = new HttpClientSingleton();
        }

        public void Dispose()
        {
            
        }

        public async Task<List<StockItemCategory>> GetItemCategory()
        {
            return await new RestClientAsync(App.Server)
                .AddRequestHeader("Authorization", App.Token)
                .RequestPath("/api/inventory/category")
                .ExecuteForResult<List<StockItemCategory>>();
        }

        public async Task<List<StockItemModel>> GetItemModelByCategory(Guid categoryId)
        {
            return await new RestClientAsync(App.Server)
                .AddRequestHeader("Authorization", App.Token)
                .RequestPath("/api/inventory/model")
                .AddQuery("categoryId", categoryId)
                .ExecuteForResult<List<StockItemModel>>();
        }

        /// <summary>
        /// An empty modelId means no model was chosen, so only the categoryId filter is sent.
        /// Otherwise only modelId is sent and categoryId is ignored: for example, (cat, Guid.Empty)
        /// queries by category and (cat, m1) queries by m1.
        /// </summary>
        public async Task<List<StockItemPart>> GetItemPartByModel(Guid categoryId, Guid modelId)
        {
            var get_part = new RestClientAsync(App.Server)
                .AddRequestHeader("Authorization", App.Token)
                .RequestPath("/api/inventory/part");
            if (modelId == Guid.Empty)
            {
                get_part.AddQuery("categoryId", categoryId);
            }
            else
            {
                get_part.AddQuery("modelId", modelId);
            }
            return await get_part.ExecuteForResult<List<StockItemPart>>();
        }

        /// <summary>
        /// categoryId travels as the "type" query, alongside the serial as "sn" and the phone
        /// number, which defaults to an empty string when not given.
        /// </summary>
        public async Task<StockItemDetails> GetItemBySerial(Guid categoryId, string serial, string phoneNo = "")
        {
            return await new RestClientAsync(App.Server)
                .AddRequestHeader("Authorization", App.Token)
                .RequestPath("/api/inventory/serial")
                .AddQuery("type", categoryId)
                .AddQuery("sn", serial)
                .AddQuery("phone", phoneNo)
                .ExecuteForResult<StockItemDetails>();
        }
    }
}
