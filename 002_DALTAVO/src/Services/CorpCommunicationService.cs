/*
 * Fetches the announcement list from the server and wraps the outcome in a
 * ResponseServiceViewModel holding a status code, a message and the data. Every path returns that
 * object rather than null.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;
using DALTAVO.CommonLibrary.Extensions;
using DALTAVO.CommonLibrary.Network;
using DALTAVO.Model.CorpCommunication;
using DALTAVO.Messages;
using DALTAVO.ViewModel;

namespace DALTAVO.Services
{
    public class CorpCommunicationService
    {
        /// <summary>
        /// Maps the outcome to one of three codes. OK carries the parsed list of
        /// CorpCommunicationModel in Data, and Unauthorized covers HTTP 401. InternalServerError,
        /// with a user-facing message, covers any other status and the no-connection case.
        /// </summary>
        public async Task<ResponseServiceViewModel> GetDeliveryStatus(string token)
        {
            var response = new ResponseServiceViewModel();

            using (var network = new NetworkConnectivity())
            {
                // With no connection the error is shown at once and the request is never sent.
                if (!network.IsConnected)
                {
                    MessageService.Show(ErrorMessage.NOT_CONNECT);
                    response.Code = HttpStatusCode.InternalServerError;
                    response.Message = "เกิดข้อผิดพลาด กรุณาเชื่อมต่ออินเตอร์เน็ต!!";
                    return response;
                }

                var URL = "https://jobs.example/api/announcement/get";
                var http = new HttpClientWraper(30);
                http.AddHeader("Authorization", App.Token);
                var result = await http.PostAsync(URL);
                if (result.IsSuccessStatusCode)
                {
                    var item = await result.Content.Parse<List<CorpCommunicationModel>>();

                    response.Code = HttpStatusCode.OK;
                    response.Data = item;
                }
                else if ((int)result.StatusCode == 401)
                {
                    response.Code = HttpStatusCode.Unauthorized;
                    response.Message = "Unauthorized";
                }
                else
                {
                    response.Code = HttpStatusCode.InternalServerError;
                    response.Message = "เกิดข้อผิดพลาด กรุณาทำรายการใหม่อีกครั้ง!!";
                }
            }
            return response;
        }
    }
}
