/*
 * Calls the server's inventory and organisation endpoints. Each method builds a fresh
 * RestClientAsync on App.Server and sets the Authorization header to App.Token as it stands at
 * that moment. It then returns the deserialized reply. The two save methods both post to the
 * backpack path and differ only in the type query value and in what they send. The class keeps no
 * state between calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALTAVO.Services.Helper;
using DALTAVO.CommonLibrary.Network;
using DALTAVO.ViewModel;
using Newtonsoft.Json;
using System.Threading.Tasks;
using DALTAVO.Models;


namespace DALTAVO.Services.Apps
{
    public class MelvoraAppService:IDisposable
    {        
        public async Task<List<ProductModel>> GetProducts()
        {
            string _url = "/api/inventory/products";
            return await new RestClientAsync(App.Server)
                .AddRequestHeader("Authorization",App.Token)
                .RequestPath(_url)
                .GetAsync<List<ProductModel>>();
        }

        public async Task<List<InventoryViewModel>> GetPersonalJob()
        {
            string _url = "/api/inventory/backpack";
            return await new RestClientAsync(App.Server)
                .AddRequestHeader("Authorization", App.Token)
                .RequestPath(_url)
                .GetAsync<List<InventoryViewModel>>();
        }

        public async Task<ServiceResult<bool>> SaveMelvoraInstallation(InventoryTransactionModel transaction)
        {
            string _url = $"/api/inventory/backpack";
            // Posts type=use with the product and owner ids. qty is the number of detail rows, not
            // transaction.Qty, and the rows also go in the body, so Details must not be null. For
            // example, three merchant rows send qty=3.
            return await new RestClientAsync(App.Server)
                .AddRequestHeader("Authorization", App.Token)
                .AddQuery<string>("type","use", true)
                .AddQuery<Guid>("ProductId", transaction.ProductId, true)
                .AddQuery<Guid>("OwnerId", transaction.OwnerId, true)
                .AddQuery<int>("qty",transaction.Details.Count, true)
                .AddObject<List<InventoryTransactionDetailModel>>(transaction.Details)
                .RequestPath(_url)
                .PostAsync<ServiceResult<bool>>();
        }

        public async Task<ServiceResult<bool>> SaveMelvoraAssignment(InventoryTransactionModel transaction)
        {
            string _url = $"/api/inventory/backpack";
            // Posts type=add with the product id, owner id and transaction.Qty and sends no body,
            // so Details is ignored here.
            return await new RestClientAsync(App.Server)
                .AddRequestHeader("Authorization", App.Token)
                .AddQuery<string>("type", "add", true)
                .AddQuery<Guid>("ProductId", transaction.ProductId, true)
                .AddQuery<Guid>("OwnerId", transaction.OwnerId, true)
                .AddQuery<int>("qty", transaction.Qty, true)                
                .RequestPath(_url)
                .PostAsync<ServiceResult<bool>>();
        }

        public async Task<List<OfficerModel>> GetOfficers()
        {
            string _url = "/api/organization/officer";
            return await new RestClientAsync(App.Server)
                .AddRequestHeader("Authorization", App.Token)
                .RequestPath(_url)
                .GetAsync<List<OfficerModel>>();
        }

        /// <summary>
        /// Dispose releases nothing of its own; it only asks the garbage collector to run a
        /// collection.
        /// </summary>
        public void Dispose()
        {            
            GC.Collect();
        }
    }


    /// <summary>
    /// Product as returned by GetProducts: id, code and name.
    /// </summary>
    public class ProductModel
    {
        public Guid ProductId { get; set; }
        public string ProductCode { get; set; }
        public string ProductName { get; set; }
    }

    /// <summary>
    /// One product line held by an owner, as returned by GetPersonalJob, with its quantity.
    /// </summary>
    public class InventoryViewModel
    {
        public Guid ProductId { get; set; }
        public string ProductName { get; set; }
        public string ProductCode { get; set; }
        public Guid OwnerId { get; set; }
        public int Quantity { get; set; }
    }


    public class InventoryTransactionDetailModel
    {
        public string MerchantName { get; set; }
        public string DeviceId { get; set; }
        public string MerchantContactName { get; set; }
        public string MerchantContactPhone { get; set; }
    }

    /// <summary>
    /// Input to both save methods: only SaveMelvoraInstallation reads Details, and only
    /// SaveMelvoraAssignment reads Qty.
    /// </summary>
    public class InventoryTransactionModel
    {
        public Guid ProductId { get; set; }
        public Guid OwnerId { get; set; }
        public int Qty { get; set; }
        public List<InventoryTransactionDetailModel> Details { get; set; }
    }

    

}
