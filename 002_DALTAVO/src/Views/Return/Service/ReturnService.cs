using CoreLibrary.Network;
using DALTAVO.Views.Return.Model;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace DALTAVO.Views.Return.Service
{
    public class ReturnService : IReturnService, IDisposable
    {
        readonly HttpClientAsync _client;
        public ReturnService()
        {
            _client = new HttpClientAsync();
            _client.DefaultRequestHeaders.Add("Authorization", App.Token);
        }

        public async Task<HttpClientResult> CreateReturnPacking(List<ReturnTransactionModel> transactions)
        {
#if DEBUG
            string url = "http://localhost:1991/api/delivery/return";
#else
            string url = "https://returns.example/api/delivery/return";
#endif
            return await _client.PostAsync(url, transactions);
        }

        public Task<HttpClientResult> DeleteReturnPacking(Guid returnPackingId)
        {
            throw new NotSupportedException();
        }

        public void Dispose()
        {
            _client.Dispose();
        }

        public  Task<HttpClientResult> RetriveReturnPacking()
        {

#if DEBUG
            string url = "http://localhost:1991/api/delivery/return/pack";
#else
            string url = "https://returns.example/api/delivery/return/pack";
#endif
            return _client.GetAsync(url);
        }

        public Task<HttpClientResult> RetriveReturnPackingById(Guid returnPackingId)
        {
            throw new NotSupportedException();
        }

        public Task<HttpClientResult> SearchForTransaction(string text)
        {
            var query = Uri.EscapeDataString(text ?? string.Empty);
#if DEBUG
            string url = $"http://localhost:1991/api/delivery/return/search?text={query}";
#else
            string url = $"https://returns.example/api/delivery/return/search?text={query}";
#endif
            return _client.GetAsync(url);
        }

        public Task<HttpClientResult> UpdateReturnPacking(List<ReturnTransactionModel> transactions)
        {
            throw new NotSupportedException();
        }
    }
}
