/*
 * Checks a serial with CloseJobService using the shared App.Token, and returns the parsed result
 * on HTTP 200 or throws otherwise.
 */
using DALTAVO.Services;
using DALTAVO.ViewModel;
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;

namespace DALTAVO.Helper
{
    public class ValidationHelper
    {
        public async Task<SerialValidationViewModel> SerialValidation(Guid outboundRequestId, string type, string serial, string phone)
        {
            var closeJobService = new CloseJobService();
            var response = await closeJobService.GetSerialValidationAsync<SerialValidationViewModel>(App.Token, outboundRequestId, type, serial, phone);
            if (response.Code == System.Net.HttpStatusCode.OK)
            {
                // The as-cast gives null rather than an exception when Data holds some other type.
                return response.Data as SerialValidationViewModel;
            }
            else
            {
                // Any status other than OK surfaces as a plain Exception that carries the
                // service's message.
                throw new Exception(response.Message);
            }
        }

    }
}
