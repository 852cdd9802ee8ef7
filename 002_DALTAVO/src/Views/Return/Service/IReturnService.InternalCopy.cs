/*
 * Contract for return packing: searching transactions by text, listing packings or fetching one by
 * id, creating or updating from transaction lists, and deleting by id.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CoreLibrary.Network;
using DALTAVO.Views.Return.Model;

namespace DALTAVO.Views.Return.Service {
    /// <summary>
    /// Internal to its assembly. Its results are the HttpClientResult from the imported
    /// CoreLibrary.Network namespace, not the one in DALTAVO.CommonLibrary.Network.
    /// </summary>
    interface IReturnService {
        Task<HttpClientResult> SearchForTransaction(string text);
        Task<HttpClientResult> RetriveReturnPacking();
        Task<HttpClientResult> RetriveReturnPackingById(Guid returnPackingId);
        Task<HttpClientResult> CreateReturnPacking(List<ReturnTransactionModel> transactions);
        Task<HttpClientResult> UpdateReturnPacking(List<ReturnTransactionModel> transactions);
        Task<HttpClientResult> DeleteReturnPacking(Guid returnPackingId);
    }
}
