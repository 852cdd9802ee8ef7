/*
 * Contract for the return packing HTTP calls: each method hands back an HttpClientResult for the
 * caller to check and parse, and because it extends IDisposable callers dispose the service when
 * done.
 */
using CoreLibrary.Network;
using DALTAVO.Views.Return.Model;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace DALTAVO.Views.Return.Service
{
    public interface IReturnService : IDisposable
    {
        Task<HttpClientResult> RetriveReturnPacking();
        Task<HttpClientResult> RetriveReturnPackingById(Guid returnPackingId);
        Task<HttpClientResult> CreateReturnPacking(List<ReturnTransactionModel> transactions);
        Task<HttpClientResult> UpdateReturnPacking(List<ReturnTransactionModel> transactions);
        Task<HttpClientResult> DeleteReturnPacking(Guid returnPackingId);
        Task<HttpClientResult> SearchForTransaction(string text);
    }
}
