/*
 * Fetches the mobile monitoring list from the server with one request carrying App.Token, and
 * returns it deserialized; the class holds no state.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using DALTAVO.Models.JobModels;

namespace DALTAVO.Services
{
    public class MonitoringService
    {
        public async Task<List<MobileMonitoringModel>> GetMobileMonitoring()
        {
            return await new RestClientAsync(App.Server)
            .AddRequestHeader("Authorization", App.Token)
            .RequestPath($"api/MobileMonitoring")
            .ExecuteForResult<List<MobileMonitoringModel>>();
        }
        public MonitoringService()
        {
        }
    }
}
