/*
 * Sends the HTTP requests behind each step of closing a field job: taking and assigning jobs,
 * check-in and check-out, reason lookups, photo uploads, equipment use and return, operation
 * results, merchant signature and confirmation, satisfaction scoring, and the final close. Each
 * method builds its own URL and client, adds an Authorization header, awaits one request and
 * returns. Results come back in four shapes. ResponseServiceViewModel carries Code, Message and
 * Data filled in here or by ServiceHelper. HttpClientResult is returned raw for the caller to
 * check. ServiceResult and ApiResponse come from other helpers. The only shared state is the
 * static HOST, and this class does not enforce any order of calls.
 */
using DALTAVO.CommonLibrary.Network;
using DALTAVO.Helper;
using DALTAVO.Messages;
using DALTAVO.Model;
using DALTAVO.Model.CloseJob;
using DALTAVO.Services.Helper;
using DALTAVO.ViewModel;
using DALTAVO.ViewModel.CloseJob;
using Newtonsoft.Json;
using Plugin.Media.Abstractions;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using SomViewModel = DALTAVO.Model.CloseJob;
using System.Text;
using System.IO;

namespace DALTAVO.Services
{
    /// <summary>
    /// Has no instance fields, so instances carry nothing between requests. Creating one per call
    /// or reusing one gives the same behaviour.
    /// </summary>
    public class CloseJobService : IDisposable
    {
        /// <summary>
        /// Base address put in front of most endpoint paths in this class. It is a public static
        /// field, so assigning it changes the target of later calls made from any instance.
        /// DeleteCheckIn, WriteCheckOut and DeleteCheckOut write their base address out in full,
        /// and RetrievePreviousInstallationItem uses App.Server, so a change here does not reach
        /// those four.
        /// </summary>
        public static string HOST = "https://service.example";

        /// <summary>
        /// Uses the RestClientAsync builder rather than HttpClientWraper. It takes the token from
        /// App.Token instead of a parameter and deserializes the body straight into
        /// ServiceResult&lt;bool&gt;, so the caller receives the server's own result object rather
        /// than one assembled in this class.
        /// </summary>
        public async Task<ServiceResult<bool>> RetrievePreviousInstallationItem(Guid outboundRequestId)
        {
            // Relative path only; RestClientAsync joins it with App.Server, so HOST plays no part
            // in this request.
            string url = "/api/closejob/equipment/retrieve";
            return await new RestClientAsync(App.Server)
                .AddRequestHeader("Authorization",App.Token)
                .RequestPath(url).AddQuery("OutboundRequestId", outboundRequestId, true).GetAsync<ServiceResult<bool>>();
        }

        /// <summary>
        /// Hands back the raw HttpClientResult with no status check or parsing, so the caller must
        /// test IsSuccessStatusCode and read the body itself.
        /// </summary>
        public async Task<HttpClientResult> ReadOrganizeTechnicial<TechnicialModel>(string token)
        {
            var client = new HttpClientWraper();
            client.DefaultRequestHeaders.Add("Authorization", token);
            string url = $"{HOST}/Api/Contact/Technicial";

            HttpClientResult response = await client.GetAsync(url);
            return response;
        }

        /// <summary>
        /// Posts with no body; the job is identified only by the OutboundRequestId query value. The
        /// unparsed result goes back to the caller.
        /// </summary>
        public async Task<HttpClientResult> WriteTakeJobBack(string token, Guid outboundRequestId)
        {
            var client = new HttpClientWraper();
            client.DefaultRequestHeaders.Add("Authorization", token);
            string url = $"{HOST}/api/closejob/TakeJobBackToOrgani?OutboundRequestId={outboundRequestId.ToString()}";

            HttpClientResult response = await client.PostAsync(url);
            return response;
        }

        /// <summary>
        /// Builds the same two-value query as WriteReAssignJobToTechnician; the two differ only in
        /// the path segment, Assign versus ReAssign. Guid.ToString gives the default hyphenated
        /// form for both ids.
        /// </summary>
        public async Task<HttpClientResult> WriteAssignJobToTechnician(string token, Guid contactId, Guid outboundRequestId)
        {
            var client = new HttpClientWraper();
            client.DefaultRequestHeaders.Add("Authorization", token);
            string url = $"{HOST}/api/closejob/Assign?OutboundRequestId={outboundRequestId.ToString()}&ContactId={contactId.ToString()}";

            HttpClientResult response = await client.PostAsync(url);
            return response;
        }

        /// <summary>
        /// Same query as WriteAssignJobToTechnician but sent to the ReAssign path, so which method
        /// the caller picks decides which endpoint receives the request.
        /// </summary>
        public async Task<HttpClientResult> WriteReAssignJobToTechnician(string token, Guid contactId, Guid outboundRequestId)
        {
            var client = new HttpClientWraper();
            client.DefaultRequestHeaders.Add("Authorization", token);
            string url = $"{HOST}/api/closejob/ReAssign?OutboundRequestId={outboundRequestId.ToString()}&ContactId={contactId.ToString()}";

            HttpClientResult response = await client.PostAsync(url);
            return response;
        }

        //Job Interaction / Close Job Process Step

        public async Task<ResponseServiceViewModel> WriteCheckIn(string token, Guid outboundRequestId, double latitude, double longitude)
        {
            // Sends the check-in with the device position. Code is NotFound when the device is
            // offline, the server's status on success, and InternalServerError on any failed
            // response. The server's real failure status is therefore not passed through here,
            // unlike in DeleteCheckIn.
            ResponseServiceViewModel result = new ResponseServiceViewModel();
            // The request is awaited inside this using block, so NetworkConnectivity is disposed
            // only after the response has been handled or the offline result has been returned.
            using (NetworkConnectivity network = new NetworkConnectivity())
            {
                if (!network.IsConnected)
                {
                    // On the offline path the user has already been shown a message by the time
                    // the caller sees the returned result, and no request is sent.
                    MessageService.Show(ErrorMessage.NOT_CONNECT);
                    result.Code = HttpStatusCode.NotFound;
                    // Fixed localized text used as Message on the offline path. The same text
                    // appears in each method here that performs this connectivity check.
                    result.Message = "เกิดข้อผิดพลาด กรุณาเชื่อมต่ออินเตอร์เน็ต!!";
                    return result;
                }
                var client = new HttpClientWraper();
                client.AddHeader("Authorization", token);

                // The id and both coordinates travel inside JobCheckInModel; ToUrlString on the
                // next step turns the model into the query string, so the query format is set by
                // that helper, not here.
                var param = new SomViewModel.JobCheckInModel
                {
                    OutboundRequestId = outboundRequestId,
                    Ladtitude = latitude,
                    longtitude = longitude
                };

                string url = $"{HOST}/api/closejob/CheckIn?{param.ToUrlString()}";
                HttpClientResult response = await client.PostAsync(url);
                if (response.IsSuccessStatusCode)
                {
                    // Parse reads the response body into MobileResultModel. If it produces null,
                    // the Message access on the next step throws NullReferenceException.
                    MobileResultModel model = await response.Parse<MobileResultModel>();
                    result.Code = response.StatusCode;
                    result.Message = model.Message;
                    result.Data = model;
                }
                else
                {
                    // Replaces the server's status with InternalServerError, so a caller of
                    // WriteCheckIn cannot tell a 401 from a 500 by Code alone. Message still
                    // carries the wrapper's text.
                    result.Code = HttpStatusCode.InternalServerError;
                    result.Message = response.Message;
                }
            }
            return result;
        }

        /// <summary>
        /// Clears an earlier check-in. The id is nullable: when it has no value, Nullable.ToString
        /// returns an empty string, so the request is sent with an empty OutboundRequestId value
        /// instead of failing in this method.
        /// </summary>
        public async Task<ResponseServiceViewModel> DeleteCheckIn(string token, Guid? outboundRequestId)
        {
            ResponseServiceViewModel result = new ResponseServiceViewModel();
            using (NetworkConnectivity network = new NetworkConnectivity())
            {
                if (!network.IsConnected)
                {
                    MessageService.Show(ErrorMessage.NOT_CONNECT);
                    result.Code = HttpStatusCode.NotFound;
                    result.Message = "เกิดข้อผิดพลาด กรุณาเชื่อมต่ออินเตอร์เน็ต!!";
                    return result;
                }
                var client = new HttpClientWraper();
                client.AddHeader("Authorization", token);

                // The base address is written out here rather than taken from HOST.
                string url = $"https://service.example/api/closejob/ClearCheckIn?OutboundRequestId={outboundRequestId.ToString()}";
                HttpClientResult response = await client.PostAsync(url);
                if (response.IsSuccessStatusCode)
                {
                    // Reads the body as text and deserializes it with Json.NET. A body of the
                    // literal null yields a null model, and the Message access below would then
                    // throw.
                    string json = await response.Content.ReadAsStringAsync();
                    MobileResultModel model = JsonConvert.DeserializeObject<MobileResultModel>(json);
                    result.Code = response.StatusCode;
                    result.Message = model.Message;
                    result.Data = model;
                }
                else
                {
                    // Unlike WriteCheckIn, a failure keeps the server's status, so for example a
                    // 401 reaches the caller as Unauthorized.
                    result.Code = response.StatusCode;
                    result.Message = response.Message;
                }
            }
            return result;
        }

        /// <summary>
        /// Ends the on-site visit for one job. Only the id is sent, as a query value; offline
        /// handling and status mapping match DeleteCheckIn, with NotFound when offline and the
        /// server's status on failure.
        /// </summary>
        public async Task<ResponseServiceViewModel> WriteCheckOut(string token, Guid outboundRequestId)
        {

            ResponseServiceViewModel result = new ResponseServiceViewModel();
            using (NetworkConnectivity network = new NetworkConnectivity())
            {
                if (!network.IsConnected)
                {
                    MessageService.Show(ErrorMessage.NOT_CONNECT);
                    result.Code = HttpStatusCode.NotFound;
                    result.Message = "เกิดข้อผิดพลาด กรุณาเชื่อมต่ออินเตอร์เน็ต!!";
                    return result;
                }
                var client = new HttpClientWraper();
                client.AddHeader("Authorization", token);

                var param = new SomViewModel.JobCheckInModel
                {
                    OutboundRequestId = outboundRequestId,
                };


                // Base address written out in full, so changing HOST does not redirect check-out.
                string url = $"https://service.example/api/closejob/CheckOut?OutboundRequestId={outboundRequestId.ToString()}";
                HttpClientResult response = await client.PostAsync(url);
                if (response.IsSuccessStatusCode)
                {
                    result.Code = response.StatusCode;
                    // Data is stored first and then cast back with as to read Message. The cast
                    // matches the type Parse produced, so it fails only if Parse returned null, in
                    // which case the Message read throws.
                    result.Data = await response.Parse<MobileResultModel>();
                    result.Message = (result.Data as MobileResultModel).Message;
                }
                else
                {
                    result.Code = response.StatusCode;
                    result.Message = response.Message;
                }
            }
            return result;
        }

        /// <summary>
        /// Mirror of DeleteCheckIn for check-out, on the ClearCheckOut path. A null id is sent as
        /// an empty query value, and failures keep the server's status.
        /// </summary>
        public async Task<ResponseServiceViewModel> DeleteCheckOut(string token, Guid? outboundRequestId)
        {
            ResponseServiceViewModel result = new ResponseServiceViewModel();
            using (NetworkConnectivity network = new NetworkConnectivity())
            {
                if (!network.IsConnected)
                {
                    MessageService.Show(ErrorMessage.NOT_CONNECT);
                    result.Code = HttpStatusCode.NotFound;
                    result.Message = "เกิดข้อผิดพลาด กรุณาเชื่อมต่ออินเตอร์เน็ต!!";
                    return result;
                }
                var client = new HttpClientWraper();
                client.AddHeader("Authorization", token);

                string url = $"https://service.example/api/closejob/ClearCheckOut?OutboundRequestId={outboundRequestId.ToString()}";
                HttpClientResult response = await client.PostAsync(url);
                if (response.IsSuccessStatusCode)
                {
                    string json = await response.Content.ReadAsStringAsync();
                    MobileResultModel model = JsonConvert.DeserializeObject<MobileResultModel>(json);
                    result.Code = response.StatusCode;
                    result.Message = model.Message;
                    result.Data = model;
                }
                else
                {
                    result.Code = response.StatusCode;
                    result.Message = response.Message;
                }
            }
            return result;
        }

        /// <summary>
        /// Loads the close-job profile for one job and parses it into the caller's type T, so the
        /// caller chooses the model shape. Offline returns InternalServerError here rather than the
        /// NotFound used by the check-in methods, so code that branches on Code must know which
        /// method produced it.
        /// </summary>
        public async Task<ResponseServiceViewModel> ReadCloseJobProcessStepModel<T>(string token, Guid outboundRequestId)
        {
            ResponseServiceViewModel result = new ResponseServiceViewModel();
            using (NetworkConnectivity network = new NetworkConnectivity())
            {
                if (!network.IsConnected)
                {
                    MessageService.Show(ErrorMessage.NOT_CONNECT);
                    result.Code = HttpStatusCode.InternalServerError;
                    result.Message = "เกิดข้อผิดพลาด กรุณาเชื่อมต่ออินเตอร์เน็ต!!";
                    return result;
                }
                HttpClientWraper client = new HttpClientWraper();

                client.DefaultRequestHeaders.Add("Authorization", token);

                // The fixed task=mobile value is part of every profile request made through this
                // method.
                string url = $"{HOST}/api/closejob/CloseJobProfile?OutboundRequestId={outboundRequestId.ToString()}&task=mobile";

                var response = await client.GetAsync(url);

                if (response.IsSuccessStatusCode)
                {
                    // Code is set to OK on any success status even if the server answered with
                    // another 2xx code, and Message is left unset on this path.
                    result.Code = HttpStatusCode.OK;
                    T model = await response.Parse<T>();
                    result.Data = model;
                }
                else
                {
                    result.Code = response.StatusCode;
                    result.Message = response.Message;
                }
            }
            return result;
        }

        /// <summary>
        /// Fetches the job list with a plain HttpClient created for this call rather than
        /// HttpClientWraper. The URL goes through Conf.Route before posting, so the final address
        /// depends on that helper as well as HOST.
        /// </summary>
        public async Task<ResponseServiceViewModel> ReadJob(string token)
        {
            ResponseServiceViewModel result = new ResponseServiceViewModel();
            using (NetworkConnectivity network = new NetworkConnectivity())
            {
                if (!network.IsConnected)
                {
                    MessageService.Show(ErrorMessage.NOT_CONNECT);
                    result.Code = HttpStatusCode.InternalServerError;
                    result.Message = "เกิดข้อผิดพลาด กรุณาเชื่อมต่ออินเตอร์เน็ต!!";
                    return result;
                }
                HttpClient client = new HttpClient();

                client.DefaultRequestHeaders.Add("Authorization", token);

                string url = $"{HOST}/api/closejob/get";

                // Sends a POST whose content is null, meaning no body; the standard HttpClient
                // accepts null content.
                var response = await client.PostAsync(Conf.Route(url), null);
                if (response.IsSuccessStatusCode)
                {
                    string json = await response.Content.ReadAsStringAsync();

                    // The body is expected to be a JSON array. An empty array gives an empty list
                    // with Code OK, and a literal null gives a null Data, also with Code OK.
                    List<JobMobileModel> list = JsonConvert.DeserializeObject<List<JobMobileModel>>(json);

                    result.Code = HttpStatusCode.OK;
                    result.Data = list;
                }
                else
                {
                    // Only two failure cases are kept apart: 401 becomes Unauthorized with the
                    // text Unauthorized, and any other failure becomes InternalServerError with a
                    // fixed retry message. This lets callers tell a rejected token from other
                    // errors.
                    if (response.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        result.Code = HttpStatusCode.Unauthorized;
                        result.Message = "Unauthorized";
                    }
                    else
                    {
                        result.Code = HttpStatusCode.InternalServerError;
                        result.Message = "เกิดข้อผิดพลาด กรุณาทำรายการใหม่อีกครั้ง!!";
                    }
                }
            }
            return result;

        }

        /// <summary>
        /// Same offline handling and failure mapping as ReadJob, but it uses a GET through
        /// HttpClientWraper on the LeaderAssign path, and the URL is not passed through Conf.Route.
        /// </summary>
        public async Task<ResponseServiceViewModel> ReadAssignJob(string token)
        {
            ResponseServiceViewModel result = new ResponseServiceViewModel();
            using (NetworkConnectivity network = new NetworkConnectivity())
            {
                if (!network.IsConnected)
                {
                    MessageService.Show(ErrorMessage.NOT_CONNECT);
                    result.Code = HttpStatusCode.InternalServerError;
                    result.Message = "เกิดข้อผิดพลาด กรุณาเชื่อมต่ออินเตอร์เน็ต!!";
                    return result;
                }
                var client = new HttpClientWraper();

                client.DefaultRequestHeaders.Add("Authorization", token);

                string url = $"{HOST}/api/closejob/Get/LeaderAssign";

                var response = await client.GetAsync(url);
                if (response.IsSuccessStatusCode)
                {
                    string json = await response.Content.ReadAsStringAsync();

                    List<JobMobileModel> list = JsonConvert.DeserializeObject<List<JobMobileModel>>(json);

                    result.Code = HttpStatusCode.OK;
                    result.Data = list;
                }
                else
                {

                    if (response.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        result.Code = HttpStatusCode.Unauthorized;
                        result.Message = "Unauthorized";
                    }
                    else
                    {
                        result.Code = HttpStatusCode.InternalServerError;
                        result.Message = "เกิดข้อผิดพลาด กรุณาทำรายการใหม่อีกครั้ง!!";
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Searches jobs by text with a POST and maps results like ReadJob. The search text is
        /// inserted into the query exactly as passed, and an empty string sends text= with no
        /// value.
        /// </summary>
        public async Task<ResponseServiceViewModel> ReadJobByJobOrTerminal(string token, string searchStr)
        {
            ResponseServiceViewModel result = new ResponseServiceViewModel();
            using (NetworkConnectivity network = new NetworkConnectivity())
            {
                if (!network.IsConnected)
                {
                    MessageService.Show(ErrorMessage.NOT_CONNECT);
                    result.Code = HttpStatusCode.InternalServerError;
                    result.Message = "เกิดข้อผิดพลาด กรุณาเชื่อมต่ออินเตอร์เน็ต!!";
                    return result;
                }


                var client = new HttpClientWraper();

                client.DefaultRequestHeaders.Add("Authorization", token);

                string url = $"{HOST}/api/closejob/Search?text={searchStr}";

                var response = await client.PostAsync(url);
                if (response.IsSuccessStatusCode)
                {
                    string json = await response.Content.ReadAsStringAsync();

                    List<JobMobileModel> list = JsonConvert.DeserializeObject<List<JobMobileModel>>(json);

                    result.Code = HttpStatusCode.OK;
                    result.Data = list;
                }
                else
                {
                    if (response.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        result.Code = HttpStatusCode.Unauthorized;
                        result.Message = "Unauthorized";
                    }
                    else
                    {
                        result.Code = HttpStatusCode.InternalServerError;
                        result.Message = "เกิดข้อผิดพลาด กรุณาทำรายการใหม่อีกครั้ง!!";
                    }

                }
            }
            return result;
        }

        /// <summary>
        /// Fetches one job's detail and deserializes it into JobDetailModel. Failures keep the
        /// server's status and the wrapper's message, unlike the list reads above, which collapse
        /// them into two cases.
        /// </summary>
        public async Task<ResponseServiceViewModel> ReadJobById(string token, Guid outboundRequestId)
        {
            ResponseServiceViewModel result = new ResponseServiceViewModel();
            using (NetworkConnectivity network = new NetworkConnectivity())
            {
                if (!network.IsConnected)
                {
                    MessageService.Show(ErrorMessage.NOT_CONNECT);
                    result.Code = HttpStatusCode.InternalServerError;
                    result.Message = "เกิดข้อผิดพลาด กรุณาเชื่อมต่ออินเตอร์เน็ต!!";
                    return result;
                }
                var client = new HttpClientWraper();

                client.DefaultRequestHeaders.Add("Authorization", token);

                string url = $"{HOST}/api/closejob/detail?outboundRequestId={outboundRequestId.ToString()}";

                var response = await client.PostAsync(url);
                if (response.IsSuccessStatusCode)
                {
                    string json = await response.Content.ReadAsStringAsync();

                    JobDetailModel list = JsonConvert.DeserializeObject<JobDetailModel>(json);

                    result.Code = HttpStatusCode.OK;
                    result.Data = list;
                }
                else
                {
                    result.Code = response.StatusCode;
                    result.Message = response.Message;
                }
            }
            return result;
        }

        /// <summary>
        /// Same request pattern as ReadJobById but on the job path, and the body is read into
        /// JobModel rather than JobDetailModel. Callers must cast Data to the type that matches the
        /// method they called.
        /// </summary>
        public async Task<ResponseServiceViewModel> ReadJobByOutboundRequestId(string token, Guid outboundRequestId)
        {
            ResponseServiceViewModel result = new ResponseServiceViewModel();
            using (NetworkConnectivity network = new NetworkConnectivity())
            {
                if (!network.IsConnected)
                {
                    MessageService.Show(ErrorMessage.NOT_CONNECT);
                    result.Code = HttpStatusCode.InternalServerError;
                    result.Message = "เกิดข้อผิดพลาด กรุณาเชื่อมต่ออินเตอร์เน็ต!!";
                    return result;
                }
                var client = new HttpClientWraper();

                client.DefaultRequestHeaders.Add("Authorization", token);

                string url = $"{HOST}/api/closejob/job?OutboundRequestId={outboundRequestId.ToString()}";

                var response = await client.PostAsync(url);
                if (response.IsSuccessStatusCode)
                {
                    string json = await response.Content.ReadAsStringAsync();

                    JobModel list = JsonConvert.DeserializeObject<JobModel>(json);

                    result.Code = HttpStatusCode.OK;
                    result.Data = list;
                }
                else
                {
                    result.Code = response.StatusCode;
                    result.Message = response.Message;
                }
            }
            return result;

        }

        /// <summary>
        /// Only builds the URL; ServiceHelper.GetAsync&lt;T&gt; sends the request, checks the
        /// status and parses the body into the caller's type T. The reason lookups below follow the
        /// same split.
        /// </summary>
        public async Task<ResponseServiceViewModel> ReadOnCallReason<T>(string token, Guid outboundRequestId)
        {

            string url = $"{HOST}/api/closejob/OncallReason?OutboundRequestId={outboundRequestId.ToString()}";

            return await ServiceHelper.GetAsync<T>(token, url);
        }

        /// <summary>
        /// Fetches the extra input fields configured for one call reason, keyed by CallReasonId
        /// rather than by job.
        /// </summary>
        public async Task<ResponseServiceViewModel> ReadOnCallReasonAdditional<T>(string token, Guid callReasonId)
        {
            string url = $"{HOST}/api/closejob/OncallReason/Parameter?CallReasonId={callReasonId.ToString()}";

            return await ServiceHelper.GetAsync<T>(token, url);
        }

        /// <summary>
        /// Marked obsolete, so the compiler warns any code that still calls it. The request it
        /// sends is otherwise built like the other reason reads.
        /// </summary>
        [Obsolete]
        public async Task<ResponseServiceViewModel> ReadOnSiteReason<T>(string token, Guid outboundRequestId)
        {
            string url = $"{HOST}/api/closejob/OffOnsiteReason?OutboundRequestId={outboundRequestId.ToString()}";

            return await ServiceHelper.GetAsync<T>(token, url);
        }

        /// <summary>
        /// Fetches the extra fields for one off-site or on-site reason, keyed by OnsiteReasonId;
        /// unlike ReadOnSiteReason it is not marked obsolete.
        /// </summary>
        public async Task<ResponseServiceViewModel> ReadOnSiteAdditional<T>(string token, Guid onsiteReasonId)
        {
            string url = $"{HOST}/api/closejob/OffOnsiteReason/Parameter?OnsiteReasonId={onsiteReasonId.ToString()}";

            return await ServiceHelper.GetAsync<T>(token, url);
        }

        /// <summary>
        /// Reads the overdue reason list. No job id is sent, so the server returns the same list
        /// for any job.
        /// </summary>
        public async Task<ResponseServiceViewModel> ReadOverdueReasonModel<T>(string token)
        {
            string url = $"{HOST}/api/closejob/OverSlaReason";
            return await ServiceHelper.GetAsync<T>(token, url);
        }

        /// <summary>
        /// The query key is spelled OverSLAReasonId, with SLA in capitals; the server receives that
        /// spelling, not the parameter's own casing.
        /// </summary>
        public async Task<ResponseServiceViewModel> ReadOverdueAdditional<T>(string token, Guid OverSlaReasonId)
        {
            string url = $"{HOST}/api/closejob/OverSlaReason/Parameter?OverSLAReasonId={OverSlaReasonId.ToString()}";

            return await ServiceHelper.GetAsync<T>(token, url);
        }

        /// <summary>
        /// Reads the incomplete-group reason list, again without any job id.
        /// </summary>
        public async Task<ResponseServiceViewModel> ReadIncompleteGroupReasonModel<T>(string token)
        {
            string url = $"{HOST}/api/closejob/Incompletegroup";
            return await ServiceHelper.GetAsync<T>(token, url);
        }

        /// <summary>
        /// Passes 100 as a third argument to ServiceHelper.PostAsync, which the other job-list
        /// reads leave out; what that value controls is defined inside ServiceHelper.
        /// </summary>
        public async Task<ResponseServiceViewModel> ReadOrganizationJob(string token)
        {
            string url = $"{HOST}/api/closejob/get/Organization";
            return await ServiceHelper.PostAsync<List<JobMobileModel>>(token, url, 100);
        }

        /// <summary>
        /// Reads the signed-in user's own job list with a POST; the user is identified only through
        /// the token.
        /// </summary>
        public async Task<ResponseServiceViewModel> ReadPersonalJob(string token)
        {
            string url = $"{HOST}/api/closejob/get/Person";
            return await ServiceHelper.PostAsync<List<JobMobileModel>>(token, url);
        }

        /// <summary>
        /// Unlike ReadPersonalJob and ReadPersonalSpecialJob, which POST, this list and
        /// ReadJobClosed are read with GET, so each method keeps the verb its path is called with.
        /// </summary>
        public async Task<ResponseServiceViewModel> ReadPersonalPendingJob(string token)
        {
            string url = $"{HOST}/api/closejob/get/Person/Error";
            return await ServiceHelper.GetAsync<List<JobMobileModel>>(token, url);
        }

        /// <summary>
        /// Reads the user's special job list with a POST, parsed into List&lt;JobMobileModel&gt; by
        /// ServiceHelper.
        /// </summary>
        public async Task<ResponseServiceViewModel> ReadPersonalSpecialJob(string token)
        {
            string url = $"{HOST}/api/closejob/get/Person/Special";
            return await ServiceHelper.PostAsync<List<JobMobileModel>>(token, url);
        }

        /// <summary>
        /// Reads closed jobs with a GET into List&lt;JobMobileModel&gt;.
        /// </summary>
        public async Task<ResponseServiceViewModel> ReadJobClosed(string token)
        {
            string url = $"{HOST}/api/closejob/get/Jobclose";
            return await ServiceHelper.GetAsync<List<JobMobileModel>>(token, url);

        }

        /// <summary>
        /// Takes ownership of a job for the token's user with a POST and no body; ServiceHelper
        /// parses the response into the caller's type T.
        /// </summary>
        public async Task<ResponseServiceViewModel> WriteJobOwner<T>(string token, Guid outboundRequestId)
        {
            string url = $"{HOST}/api/closejob/TakeJob?OutboundRequestId={outboundRequestId.ToString()}";
            return await ServiceHelper.PostAsync<T>(token, url);
        }

        /// <summary>
        /// JobMobileModel here is the method's type parameter and hides the model class of the same
        /// name, so List&lt;JobMobileModel&gt; holds whatever type the caller supplies. The search
        /// text goes into the query as given.
        /// </summary>
        public async Task<ResponseServiceViewModel> ReadJobByIdOrTerminal<JobMobileModel>(string token, string search)
        {
            string url = $"{HOST}/api/closejob/Search?text={search}";
            return await ServiceHelper.PostAsync<List<JobMobileModel>>(token, url);
        }


        /// <summary>
        /// Same type-parameter rule as ReadJobByIdOrTerminal. The mode default is an empty string,
        /// which sends mode= with no value.
        /// </summary>
        public async Task<ResponseServiceViewModel> ReadOrganizeJobByIdOrTerminal<JobMobileModel>(string token, string search, string mode = "")
        {
            string url = $"{HOST}/api/closejob/Search/Organization?text={search}&mode={mode}";
            return await ServiceHelper.PostAsync<List<JobMobileModel>>(token, url);
        }

        /// <summary>
        /// Uploads one photo for a job step and wraps the outcome. MobileResultModel is the
        /// method's type parameter, so the caller's type argument decides what the JSON is read
        /// into. There is no connectivity check here, unlike the check-in methods, and on success
        /// Code is forced to OK.
        /// </summary>
        public async Task<ResponseServiceViewModel> WriteCaptureIdCard<MobileResultModel>(string token, Guid outboundRequestId, UploadFileModel file)
        {
            var result = new ResponseServiceViewModel();

            // CloseJobProcessStepId is a fixed value tied to this endpoint. Each capture method
            // sends its own, so a new capture method needs its own matching value rather than a
            // copy of this one.
            string url = $"{HOST}/api/closejob/TakePhoto/IdCard?OutboundRequestId={outboundRequestId.ToString()}&CloseJobProcessStepId=5661F8A7-8E28-48F6-86F9-AD50FCDCC03E";

            var client = new HttpClientWraper();

            client.DefaultRequestHeaders.Add("Authorization", token);

            // UploadAsync takes a list, so the single file is wrapped in a one-element list.
            var fileList = new List<UploadFileModel> { file };

            HttpClientResult response = await client.UploadAsync(url, fileList);

            if (response.IsSuccessStatusCode)
            {
                string json = await response.Content.ReadAsStringAsync();
                MobileResultModel model = JsonConvert.DeserializeObject<MobileResultModel>(json);
                result.Code = HttpStatusCode.OK;
                result.Data = model;
            }
            else
            {
                result.Code = response.StatusCode;
                result.Message = response.Message;
            }

            return result;
        }

        /// <summary>
        /// Same flow as WriteCaptureIdCard for the installation-position photo, with its own path
        /// and step id and the parameterless wrapper constructor.
        /// </summary>
        public async Task<ResponseServiceViewModel> WriteCaptureInstallationSite<MobileResultModel>(string token, Guid outboundRequestId, UploadFileModel file)
        {
            var result = new ResponseServiceViewModel();

            string url = $"{HOST}/api/closejob/TakePhoto/InstallPosition?OutboundRequestId={outboundRequestId.ToString()}&CloseJobProcessStepId=0325939F-CFDE-46F1-BE64-34BFFEF1AE28";

            var client = new HttpClientWraper();

            client.DefaultRequestHeaders.Add("Authorization", token);

            var fileList = new List<UploadFileModel> { file };

            HttpClientResult response = await client.UploadAsync(url, fileList);
            if (response.IsSuccessStatusCode)
            {
                string json = await response.Content.ReadAsStringAsync();
                MobileResultModel model = JsonConvert.DeserializeObject<MobileResultModel>(json);
                result.Code = HttpStatusCode.OK;
                result.Data = model;
            }
            else
            {
                result.Code = response.StatusCode;
                result.Message = response.Message;
            }

            return result;
        }

        /// <summary>
        /// Same flow for the merchant-label photo, on the Merchant path with its own step id.
        /// </summary>
        public async Task<ResponseServiceViewModel> WriteCaptureMerchantLabel<MobileResultModel>(string token, Guid outboundRequestId, UploadFileModel file)
        {
            var result = new ResponseServiceViewModel();

            string url = $"{HOST}/api/closejob/TakePhoto/Merchant?OutboundRequestId={outboundRequestId.ToString()}&CloseJobProcessStepId=6098B4FE-235B-4851-9B27-FB5B32AF4C8E";

            var client = new HttpClientWraper();

            client.DefaultRequestHeaders.Add("Authorization", token);

            var fileList = new List<UploadFileModel> { file };

            HttpClientResult response = await client.UploadAsync(url, fileList);
            if (response.IsSuccessStatusCode)
            {
                string json = await response.Content.ReadAsStringAsync();
                MobileResultModel model = JsonConvert.DeserializeObject<MobileResultModel>(json);
                result.Code = HttpStatusCode.OK;
                result.Data = model;
            }
            else
            {
                result.Code = response.StatusCode;
                result.Message = response.Message;
            }

            return result;
        }

        /// <summary>
        /// Same flow for the paper worksheet photo. The wrapper is constructed with the argument
        /// 120, as in the Alipay, WeChat, POS, EDC and BluetoothPairing uploads. The IdCard,
        /// InstallPosition, Merchant, Slip and CheckList uploads use the parameterless constructor.
        /// </summary>
        public async Task<ResponseServiceViewModel> WriteCapturePaperWorksheet<MobileResultModel>(string token, Guid outboundRequestId, UploadFileModel file)
        {
            var result = new ResponseServiceViewModel();


            string url = $"{HOST}/api/closejob/TakePhoto/Worksheet?OutboundRequestId={outboundRequestId.ToString()}&CloseJobProcessStepId=62A4211C-85EE-4123-88D3-5A168B894428";

            var client = new HttpClientWraper(120);

            client.DefaultRequestHeaders.Add("Authorization", token);

            var fileList = new List<UploadFileModel> { file };

            HttpClientResult response = await client.UploadAsync(url, fileList);

            if (response.IsSuccessStatusCode)
            {
                string json = await response.Content.ReadAsStringAsync();
                MobileResultModel model = JsonConvert.DeserializeObject<MobileResultModel>(json);
                result.Code = HttpStatusCode.OK;
                result.Data = model;
            }
            else
            {
                result.Code = response.StatusCode;
                result.Message = response.Message;
            }

            return result;
        }

        /// <summary>
        /// Same upload flow on the Alipay path, with its own step id and the 120 constructor
        /// argument.
        /// </summary>
        public async Task<ResponseServiceViewModel> WriteCaptureAlipay<MobileResultModel>(string token, Guid outboundRequestId, UploadFileModel file)
        {
            var result = new ResponseServiceViewModel();


            string url = $"{HOST}/api/closejob/TakePhoto/Alipay?OutboundRequestId={outboundRequestId.ToString()}&CloseJobProcessStepId=d64eea52-8bfb-4324-a182-92c9c5dd7e2b";

            var client = new HttpClientWraper(120);

            client.DefaultRequestHeaders.Add("Authorization", token);

            var fileList = new List<UploadFileModel> { file };

            HttpClientResult response = await client.UploadAsync(url, fileList);

            if (response.IsSuccessStatusCode)
            {
                string json = await response.Content.ReadAsStringAsync();
                MobileResultModel model = JsonConvert.DeserializeObject<MobileResultModel>(json);
                result.Code = HttpStatusCode.OK;
                result.Data = model;
            }
            else
            {
                result.Code = response.StatusCode;
                result.Message = response.Message;
            }

            return result;
        }

        /// <summary>
        /// Same upload flow on the WeChat path, with its own step id and the 120 constructor
        /// argument.
        /// </summary>
        public async Task<ResponseServiceViewModel> WriteCaptureWeChat<MobileResultModel>(string token, Guid outboundRequestId, UploadFileModel file)
        {
            var result = new ResponseServiceViewModel();

            string url = $"{HOST}/api/closejob/TakePhoto/WeChat?OutboundRequestId={outboundRequestId.ToString()}&CloseJobProcessStepId=f2c654fc-1aed-4788-baea-33518c514cb6";

            var client = new HttpClientWraper(120);

            client.DefaultRequestHeaders.Add("Authorization", token);

            var fileList = new List<UploadFileModel> { file };

            HttpClientResult response = await client.UploadAsync(url, fileList);
            if (response.IsSuccessStatusCode)
            {
                string json = await response.Content.ReadAsStringAsync();
                MobileResultModel model = JsonConvert.DeserializeObject<MobileResultModel>(json);
                result.Code = HttpStatusCode.OK;
                result.Data = model;
            }
            else
            {
                result.Code = response.StatusCode;
                result.Message = response.Message;
            }

            return result;
        }

        /// <summary>
        /// Same upload flow on the POS path, with its own step id and the 120 constructor argument.
        /// </summary>
        public async Task<ResponseServiceViewModel> WriteCapturePOS<MobileResultModel>(string token, Guid outboundRequestId, UploadFileModel file)
        {
            var result = new ResponseServiceViewModel();

            string url = $"{HOST}/api/closejob/TakePhoto/POS?OutboundRequestId={outboundRequestId.ToString()}&CloseJobProcessStepId=D37641B5-CED8-4791-AE07-00384C41C644";

            var client = new HttpClientWraper(120);

            client.DefaultRequestHeaders.Add("Authorization", token);

            var fileList = new List<UploadFileModel> { file };

            HttpClientResult response = await client.UploadAsync(url, fileList);

            if (response.IsSuccessStatusCode)
            {
                string json = await response.Content.ReadAsStringAsync();
                MobileResultModel model = JsonConvert.DeserializeObject<MobileResultModel>(json);
                result.Code = HttpStatusCode.OK;
                result.Data = model;
            }
            else
            {
                result.Code = response.StatusCode;
                result.Message = response.Message;
            }

            return result;
        }

        /// <summary>
        /// Same upload flow on the EDC path, with its own step id and the 120 constructor argument.
        /// </summary>
        public async Task<ResponseServiceViewModel> WriteCaptureEDC<MobileResultModel>(string token, Guid outboundRequestId, UploadFileModel file)
        {
            var result = new ResponseServiceViewModel();


            string url = $"{HOST}/api/closejob/TakePhoto/EDC?OutboundRequestId={outboundRequestId.ToString()}&CloseJobProcessStepId=3EEAEA8F-C5E9-43C2-B25E-3864DDBC8CA5";

            var client = new HttpClientWraper(120);

            client.DefaultRequestHeaders.Add("Authorization", token);

            var fileList = new List<UploadFileModel> { file };

            HttpClientResult response = await client.UploadAsync(url, fileList);

            if (response.IsSuccessStatusCode)
            {
                string json = await response.Content.ReadAsStringAsync();
                MobileResultModel model = JsonConvert.DeserializeObject<MobileResultModel>(json);
                result.Code = HttpStatusCode.OK;
                result.Data = model;
            }
            else
            {
                result.Code = response.StatusCode;
                result.Message = response.Message;
            }

            return result;
        }

        /// <summary>
        /// Same upload flow on the BluetoothPairing path, with its own step id and the 120
        /// constructor argument.
        /// </summary>
        public async Task<ResponseServiceViewModel> WriteCaptureBluetoothPairing<MobileResultModel>(string token, Guid outboundRequestId, UploadFileModel file)
        {
            var result = new ResponseServiceViewModel();


            string url = $"{HOST}/api/closejob/TakePhoto/BluetoothPairing?OutboundRequestId={outboundRequestId.ToString()}&CloseJobProcessStepId=BB7AAF71-AC7D-460F-B370-3DC23764E15A";

            var client = new HttpClientWraper(120);

            client.DefaultRequestHeaders.Add("Authorization", token);

            var fileList = new List<UploadFileModel> { file };

            HttpClientResult response = await client.UploadAsync(url, fileList);

            if (response.IsSuccessStatusCode)
            {
                string json = await response.Content.ReadAsStringAsync();
                MobileResultModel model = JsonConvert.DeserializeObject<MobileResultModel>(json);
                result.Code = HttpStatusCode.OK;
                result.Data = model;
            }
            else
            {
                result.Code = response.StatusCode;
                result.Message = response.Message;
            }


            return result;
        }

        /// <summary>
        /// Same upload flow on the Slip path, using the parameterless wrapper constructor.
        /// </summary>
        public async Task<ResponseServiceViewModel> WriteCaptureSlip<MobileResultModel>(string token, Guid outboundRequestId, UploadFileModel file)
        {
            var result = new ResponseServiceViewModel();


            string url = $"{HOST}/api/closejob/TakePhoto/Slip?OutboundRequestId={outboundRequestId.ToString()}&CloseJobProcessStepId=8D47EB26-265F-4460-B910-3BB9811CCF9C";

            var client = new HttpClientWraper();

            client.DefaultRequestHeaders.Add("Authorization", token);

            var fileList = new List<UploadFileModel> { file };

            HttpClientResult response = await client.UploadAsync(url, fileList);

            if (response.IsSuccessStatusCode)
            {
                string json = await response.Content.ReadAsStringAsync();
                MobileResultModel model = JsonConvert.DeserializeObject<MobileResultModel>(json);
                result.Code = HttpStatusCode.OK;
                result.Data = model;
            }
            else
            {
                result.Code = response.StatusCode;
                result.Message = response.Message;
            }

            return result;
        }

        /// <summary>
        /// Same upload flow on the CheckList path, using the parameterless wrapper constructor.
        /// </summary>
        public async Task<ResponseServiceViewModel> WriteCaptureCheckList<MobileResultModel>(string token, Guid outboundRequestId, UploadFileModel file)
        {
            var result = new ResponseServiceViewModel();

            string url = $"{HOST}/api/closejob/TakePhoto/CheckList?OutboundRequestId={outboundRequestId.ToString()}&CloseJobProcessStepId=857411C8-9C73-44AC-AD36-3DEC9CE0C74C";

            var client = new HttpClientWraper();

            client.DefaultRequestHeaders.Add("Authorization", token);

            var fileList = new List<UploadFileModel> { file };

            HttpClientResult response = await client.UploadAsync(url, fileList);

            if (response.IsSuccessStatusCode)
            {
                string json = await response.Content.ReadAsStringAsync();
                MobileResultModel model = JsonConvert.DeserializeObject<MobileResultModel>(json);
                result.Code = HttpStatusCode.OK;
                result.Data = model;
            }
            else
            {
                result.Code = response.StatusCode;
                result.Message = response.Message;
            }

            return result;
        }

        /// <summary>
        /// Records a call reason for a job. The ids and coordinates go in the query, the additional
        /// field values go as a JSON body, and the raw result is returned. additional must not be
        /// null, because the foreach would throw NullReferenceException; an empty list sends an
        /// empty OncallParameters array.
        /// </summary>
        public async Task<HttpClientResult> WriteCallReason<MobileResultModel>(string token, Guid OutboundRequest, Guid OnsiteReasonId, List<AdditionalFieldModel> additional, double Latitude, double longitude)
        {

            var client = new HttpClientWraper();

            client.DefaultRequestHeaders.Add("Authorization", token);

            // The two doubles are interpolated with the current culture's number format. The job
            // id travels under the key OutboundRequest, not OutboundRequestId.
            string url = $"{HOST}/api/closejob/OncallReason?OutboundRequest={OutboundRequest.ToString()}&OnsiteReasonId={OnsiteReasonId.ToString()}&Ladtitude={Latitude}&longtitude={longitude}";


            var callReasonValues = new List<OncallReasonValueModel>();
            // Each AdditionalFieldModel becomes one OncallReasonValueModel that pairs its config
            // id with the user's entry, keeping list order. Two fields give two entries, in the
            // same order.
            foreach (AdditionalFieldModel item in additional)
            {
                callReasonValues.Add(new OncallReasonValueModel
                {
                    CallReasonAdditionalRequireFieldConfigId = item.AdditionalRequireFieldConfigId,
                    Value = item.UserData
                });
            }

            // Json.NET serializes the wrapper model, and the text is sent as UTF-8 with the
            // application/json content type, so property names in the body come from
            // OncallUrlParameterModel.
            StringContent httpContent = new StringContent(JsonConvert.SerializeObject(new OncallUrlParameterModel
            {
                OncallParameters = callReasonValues
            }), Encoding.UTF8, "application/json");

            var response = await client.PostAsync(url, httpContent);


            return response;
        }

        /// <summary>
        /// Cancels the call with a free-text remark placed in the query as given. A null remark
        /// becomes an empty value, because string interpolation writes null as nothing.
        /// </summary>
        public async Task<HttpClientResult> WriteCancelCall<MobileResultModel>(string token, Guid outboundRequestId, string cancelRemark)
        {
            var client = new HttpClientWraper();

            client.DefaultRequestHeaders.Add("Authorization", token);

            string url = $"{HOST}/api/closejob/CancelCall?outboundRequestId={outboundRequestId.ToString()}&cancelRemark={cancelRemark}";

            return await client.PostAsync(url);
        }


        /// <summary>
        /// Marked obsolete. It posts to the OffOnsiteReason path through ServiceHelper.PostAsync
        /// with only the token and URL.
        /// </summary>
        [Obsolete]
        public async Task<ResponseServiceViewModel> WriteOnsiteReason<MobileResultModel>(string token, Guid OutboundRequest, Guid OnsiteReasonId)
        {
            string url = $"{HOST}/api/closejob/OffOnsiteReason";

            var parameters = new Dictionary<string, string>();
            parameters.Add("OutboundRequest", OutboundRequest.ToString());
            parameters.Add("OnsiteReasonId", OnsiteReasonId.ToString());

            return await ServiceHelper.PostAsync<MobileResultModel>(token, url);
        }

        /// <summary>
        /// Reads the equipment recorded as used for a job with a GET, returned raw.
        /// </summary>
        public async Task<HttpClientResult> ReadUsedItem(string token, Guid outboundRequestId)
        {
            var client = new HttpClientWraper();
            client.DefaultRequestHeaders.Add("Authorization", token);
            string url = $"{HOST}/api/closejob/Equipment/Use?OutboundRequestId={outboundRequestId.ToString()}";

            HttpClientResult response = await client.GetAsync(url);
            return response;
        }

        /// <summary>
        /// Reads the worksheet link for a job with a GET, returned raw for the caller to parse.
        /// </summary>
        public async Task<HttpClientResult> ReadWorksheetQr(string token, Guid outboundRequestId)
        {
            var client = new HttpClientWraper();
            client.DefaultRequestHeaders.Add("Authorization", token);
            string url = $"{HOST}/api/closejob/Link/Worksheet?outboundRequestId={outboundRequestId.ToString()}";

            HttpClientResult response = await client.GetAsync(url);
            return response;
        }

        /// <summary>
        /// Saves the equipment used on a job. Each view-model row is copied into an EquipmentModel:
        /// OldQty takes Qty and Qty takes QtyReceived. A row with Qty 3 and QtyReceived 2 is sent
        /// with OldQty 3 and Qty 2. A null assets list throws NullReferenceException in the loop,
        /// and an empty one posts an empty list.
        /// </summary>
        public async Task<HttpClientResult> WriteUsedAsset(string token, Guid outboundRequestId, List<ReceiveJobItemViewModel> assets)
        {
            var client = new HttpClientWraper();
            client.DefaultRequestHeaders.Add("Authorization", token);

            var equipments = new List<EquipmentModel>();

            foreach (var asset in assets)
            {
                equipments.Add(new EquipmentModel
                {
                    StockItemId = asset.StockItemId,
                    PhoneNo = asset.PhoneNo,
                    OldQty = asset.Qty,
                    Qty = asset.QtyReceived,
                    SerialNo = asset.SerialNo,
                    IsNewInsert = asset.IsNewInsert
                });
            }

            // The write uses the key outboundRequest, while ReadUsedItem reads with
            // OutboundRequestId, so the two calls are not built from a shared query.
            string url = $"{HOST}/api/closejob/Equipment/Use?outboundRequest={outboundRequestId.ToString()}";

            // The equipment list is passed to the wrapper's PostAsync as an object; how it is
            // encoded into the body is decided by HttpClientWraper.
            HttpClientResult response = await client.PostAsync(url, equipments);

            return response;
        }

        /// <summary>
        /// Saves the odometer readings in the query, with no body. Start 120 and end 180 give a
        /// query ending in &amp;OdometerStart=120&amp;OdometerEnd=180.
        /// </summary>
        public async Task<HttpClientResult> WriteOdometer(string token, Guid outboundRequestId, int start, int end)
        {
            var client = new HttpClientWraper();
            client.DefaultRequestHeaders.Add("Authorization", token);

            string url = $"{HOST}/api/closejob/Odometer?OutboundRequestId={outboundRequestId.ToString()}";

            url += $"&OdometerStart={start.ToString()}&OdometerEnd={end.ToString()}";
            HttpClientResult response = await client.PostAsync(url);

            return response;

        }

        /// <summary>
        /// Reads odometer values with a GET on the same path WriteOdometer posts to; only the job
        /// id goes in the query.
        /// </summary>
        public async Task<HttpClientResult> ReadOdometer(string token, Guid outboundRequestId, int start, int end)
        {
            var client = new HttpClientWraper();
            client.DefaultRequestHeaders.Add("Authorization", token);

            string url = $"{HOST}/api/closejob/Odometer?OutboundRequestId={outboundRequestId.ToString()}";

            HttpClientResult response = await client.GetAsync(url);

            return response;

        }

        /// <summary>
        /// Reads the old equipment at the site, using the 120 constructor argument seen in the
        /// larger photo uploads.
        /// </summary>
        public async Task<HttpClientResult> ReadOldItem(string token, Guid outboundRequestId)
        {
            var client = new HttpClientWraper(120);
            client.DefaultRequestHeaders.Add("Authorization", token);
            string url = $"{HOST}/api/closejob/Equipment/Old?OutboundRequestId={outboundRequestId.ToString()}";

            HttpClientResult response = await client.GetAsync(url);
            return response;
        }

        /// <summary>
        /// Same row mapping and null and empty rules as WriteUsedAsset, posted to the Old path.
        /// </summary>
        public async Task<HttpClientResult> WriteOldAsset(string token, Guid outboundRequestId, List<ReceiveJobItemViewModel> assets)
        {
            var client = new HttpClientWraper();
            client.DefaultRequestHeaders.Add("Authorization", token);

            var equipments = new List<EquipmentModel>();

            foreach (var asset in assets)
            {
                equipments.Add(new EquipmentModel
                {
                    StockItemId = asset.StockItemId,
                    PhoneNo = asset.PhoneNo,
                    OldQty = asset.Qty,
                    Qty = asset.QtyReceived,
                    SerialNo = asset.SerialNo,
                    IsNewInsert = asset.IsNewInsert
                });
            }

            string url = $"{HOST}/api/closejob/Equipment/Old?outboundRequest={outboundRequestId.ToString()}";

            HttpClientResult response = await client.PostAsync(url, equipments);

            return response;
        }

        /// <summary>
        /// Reads the items to be returned; the id key here is OutboundRequest.
        /// </summary>
        public async Task<HttpClientResult> ReadReturnItem(string token, Guid outboundRequestId)
        {
            var client = new HttpClientWraper();
            client.DefaultRequestHeaders.Add("Authorization", token);
            string url = $"{HOST}/api/closejob/Equipment/Return?OutboundRequest={outboundRequestId.ToString()}";

            HttpClientResult response = await client.GetAsync(url);
            return response;
        }

        /// <summary>
        /// Reads earlier signature data with a GET on the Signature path, the same path
        /// WriteMerchantSignature posts to.
        /// </summary>
        public async Task<HttpClientResult> ReadOldSignatureData(string token, Guid outboundRequestId)
        {
            var client = new HttpClientWraper();
            client.DefaultRequestHeaders.Add("Authorization", token);
            string url = $"{HOST}/api/closejob/Signature?OutboundRequestId={outboundRequestId.ToString()}";

            HttpClientResult response = await client.GetAsync(url);
            return response;
        }

        /// <summary>
        /// Same row mapping and null and empty rules as WriteUsedAsset, posted to the Return path.
        /// </summary>
        public async Task<HttpClientResult> WriteReturnAsset(string token, Guid outboundRequestId, List<ReceiveJobItemViewModel> assets)
        {
            var client = new HttpClientWraper();
            client.DefaultRequestHeaders.Add("Authorization", token);

            var equipments = new List<EquipmentModel>();
            foreach (var asset in assets)
            {
                equipments.Add(new EquipmentModel
                {
                    StockItemId = asset.StockItemId,
                    PhoneNo = asset.PhoneNo,
                    OldQty = asset.Qty,
                    Qty = asset.QtyReceived,
                    SerialNo = asset.SerialNo,
                    IsNewInsert = asset.IsNewInsert
                });
            }

            string url = $"{HOST}/api/closejob/Equipment/Return?outboundRequest={outboundRequestId.ToString()}";

            HttpClientResult response = await client.PostAsync(url, equipments);

            return response;
        }

        /// <summary>
        /// Reads the job's operation task list with a GET, returned raw.
        /// </summary>
        public async Task<HttpClientResult> ReadOperationTaskAsync(string token, Guid outboundRequestId)
        {
            var client = new HttpClientWraper();
            client.DefaultRequestHeaders.Add("Authorization", token);
            string url = $"{HOST}/api/closejob/OperationTask?outboundRequestId={outboundRequestId.ToString()}";

            HttpClientResult response = await client.GetAsync(url);
            return response;
        }

        /// <summary>
        /// Reads the saved operation result with a GET, returned raw; parsing is left to the
        /// caller.
        /// </summary>
        public async Task<HttpClientResult> ReadOperationResult<OperationDetailModel>(string token, Guid outboundRequestId)
        {
            var client = new HttpClientWraper();
            client.DefaultRequestHeaders.Add("Authorization", token);
            string url = $"{HOST}/api/closejob/OperationResult?OutboundRequestId={outboundRequestId.ToString()}";

            HttpClientResult response = await client.GetAsync(url);

            return response;
        }

        /// <summary>
        /// Saves the operation outcome. The ids and the completion flag go in the query, and a JSON
        /// body carries both additional-field lists, the communication data and the task list. Both
        /// additional lists must be non-null, because each is walked with foreach.
        /// </summary>
        public async Task<HttpClientResult> WriteOperationResult(string token, Guid OutboundRequestId, Guid OffOnsiteReasonId, Guid? OverSLAReasonId, Guid? InCompleteGroupId, bool IsComplete, List<AdditionalFieldModel> OnsiteAdditionalField, List<AdditionalFieldModel> OverdueAdditionalField, CommunicationViewModel communication, List<OperationTaskModel> operationTaskItemList)
        {
            var client = new HttpClientWraper();
            client.DefaultRequestHeaders.Add("Authorization", token);
            // A null nullable id becomes an empty value, and the bool prints as True or False.
            // With OverSLAReasonId null and IsComplete true, the query contains OverSLAReasonId=&
            // and IsComplete=True.
            string url = $"{HOST}/api/closejob/OperationResult?OutboundRequestId={OutboundRequestId.ToString()}&OffOnsiteReasonId={OffOnsiteReasonId}&OverSLAReasonId={OverSLAReasonId.ToString()}&InCompleteGroupId={InCompleteGroupId.ToString()}&IsComplete={IsComplete}";

            var offsiteReasonValues = new List<OffOnsiteReasonValueViewModel>();
            // Onsite fields map their config id into AdditionalRequireFieldConfigId. The overdue
            // loop below writes the same source id into
            // OverSLAReasonAdditionalRequireFieldConfigId, so each list keeps its own property
            // name in the body.
            foreach (AdditionalFieldModel item in OnsiteAdditionalField)
            {
                offsiteReasonValues.Add(new OffOnsiteReasonValueViewModel
                {
                    AdditionalRequireFieldConfigId = item.AdditionalRequireFieldConfigId,
                    Value = item.UserData
                });
            }

            var overSlaReasonValues = new List<OverSlaReasonValueViewModel>();
            foreach (AdditionalFieldModel item in OverdueAdditionalField)
            {
                overSlaReasonValues.Add(new OverSlaReasonValueViewModel
                {
                    OverSLAReasonAdditionalRequireFieldConfigId = item.AdditionalRequireFieldConfigId,
                    Value = item.UserData
                });
            }

            // communication and operationTaskItemList are placed in the body as passed, without
            // copying or checks, so null values are serialized as JSON null.
            StringContent httpContent = new StringContent(JsonConvert.SerializeObject(new OperationResultParameterViewModel
            {
                OffOnsiteParameters = offsiteReasonValues,
                OverSlaParameters = overSlaReasonValues,
                Communication = communication,
                OperationTaskItemList = operationTaskItemList
            }), Encoding.UTF8, "application/json");

            HttpClientResult response = await client.PostAsync(url, httpContent);

            return response;
        }

        /// <summary>
        /// Posts the merchant's coordinates in the query. A null latitude or longitude becomes an
        /// empty value, and a present value is formatted with the current culture.
        /// </summary>
        public async Task<HttpClientResult> WriteMerchantLocation(string token, Guid OutboundRequestId, double? latitude, double? logitude)
        {
            var client = new HttpClientWraper();
            client.DefaultRequestHeaders.Add("Authorization", token);
            string url = $"{HOST}/api/closejob/MerchantLocation?OutboundRequestId={OutboundRequestId.ToString()}&Ladtitute={latitude.ToString()}&Longtitude={logitude.ToString()}";

            HttpClientResult response = await client.PostAsync(url);
            return response;
        }

        /// <summary>
        /// Reads the stored merchant location with a GET on the same path, returned raw.
        /// </summary>
        public async Task<HttpClientResult> ReadMerchantLocation(string token, Guid OutboundRequestId)
        {
            var client = new HttpClientWraper();
            client.DefaultRequestHeaders.Add("Authorization", token);
            string url = $"{HOST}/api/closejob/MerchantLocation?OutboundRequestId={OutboundRequestId.ToString()}";

            HttpClientResult response = await client.GetAsync(url);
            return response;
        }

        /// <summary>
        /// Saves the merchant's signature and related lists in one JSON body. When
        /// saveOperationTask is null, the null-conditional accesses leave UseItemList,
        /// ReturnItemList and OperationTaskItemList null in the body instead of throwing.
        /// </summary>
        public async Task<HttpClientResult> WriteMerchantSignature(string token, Guid OutboundRequestId, string signature, string signatureName = null,
            string merchantMail = null, string merchantUnsatifyReason = null, SaveOperationTaskModel saveOperationTask = null)
        {
            var client = new HttpClientWraper();
            client.DefaultRequestHeaders.Add("Authorization", token);

            StringContent httpContent = new StringContent(JsonConvert.SerializeObject(new SaveMerchantSignature
            {
                Signature = signature,
                SignatureName = signatureName,
                MerchantUnsatify = merchantUnsatifyReason,
                UseItemList = saveOperationTask?.UseItemList,
                ReturnItemList = saveOperationTask?.ReturnItemList,
                OperationTaskItemList = saveOperationTask?.OperationTaskItemList

            }), Encoding.UTF8, "application/json");

            // signatureName is sent both in the body and in the query; when it is null the query
            // value is empty.
            string url = $"{HOST}/api/closejob/Signature?OutboundRequestId={OutboundRequestId.ToString()}&SignatureName={signatureName}";

            HttpClientResult response = await client.PostAsync(url, httpContent);

            return response;
        }

        /// <summary>
        /// Posts the merchant's confirmation details in the query. A null reasonId sends an empty
        /// RepeatJobInformationReasonId, and merchantChange is inserted as given.
        /// </summary>
        public async Task<HttpClientResult> WriteMerchantConfirm(string token, Guid outboundRequestId, Guid? reasonId, string merchantChange)
        {
            var client = new HttpClientWraper();
            client.DefaultRequestHeaders.Add("Authorization", token);

            string url = $"{HOST}/api/closejob/MerchantChangeInformation?OutboundRequestId={outboundRequestId.ToString()}&RepeatJobInformationReasonId={reasonId.ToString()}&MerchantChangeInformation={merchantChange}";

            HttpClientResult response = await client.PostAsync(url);

            return response;
        }

        /// <summary>
        /// Posts the worksheet confirmation with no body, identified only by the job id.
        /// </summary>
        public async Task<HttpClientResult> WriteConfirmWorksheetPaper<MobileResultModel>(string token, Guid OutboundRequestId)
        {
            var client = new HttpClientWraper();
            client.DefaultRequestHeaders.Add("Authorization", token);

            string url = $"{HOST}/api/closejob/WriteWorksheet?OutboundRequestId={OutboundRequestId.ToString()}";

            HttpClientResult response = await client.PostAsync(url);

            return response;
        }

        /// <summary>
        /// Reads the repeat-job reason list with a GET; no job id is sent.
        /// </summary>
        public async Task<HttpClientResult> ReadRepeatJobReason<RepeatJobInformationReasonModel>(string token)
        {
            var client = new HttpClientWraper();
            client.DefaultRequestHeaders.Add("Authorization", token);
            string url = $"{HOST}/api/closejob/RepeatJobInformationReason";

            HttpClientResult response = await client.GetAsync(url);
            return response;
        }

        /// <summary>
        /// Posts a reset of the job's return items with no body and returns the raw result.
        /// </summary>
        public async Task<HttpClientResult> ResetReturnItem(string token, Guid OutboundRequestId)
        {
            var client = new HttpClientWraper();
            client.DefaultRequestHeaders.Add("Authorization", token);
            string url = $"{HOST}/api/closejob/Reset/ReturnItem?OutboundRequestId={OutboundRequestId.ToString()}";

            HttpClientResult response = await client.PostAsync(url);
            return response;
        }

        /// <summary>
        /// Posts the final close request for the job with no body. The raw result is returned, so
        /// the caller decides how to react to a refusal.
        /// </summary>
        public async Task<HttpClientResult> WriteCloseJob<MobileResultModel>(string token, Guid outboundRequestId)
        {
            var client = new HttpClientWraper();
            client.DefaultRequestHeaders.Add("Authorization", token);

            string url = $"{HOST}/api/closejob/CloseJob?OutboundRequestId={outboundRequestId.ToString()}";

            HttpClientResult response = await client.PostAsync(url);

            return response;
        }

        /// <summary>
        /// Validates a serial against the job; type, serial and phone go into the query as given.
        /// The generic name is a type parameter, so the caller picks the result type that
        /// ServiceHelper parses into.
        /// </summary>
        public async Task<ResponseServiceViewModel> GetSerialValidationAsync<SerialValidationViewModel>(string token, Guid outboundRequestId, string type, string serial, string phone)
        {
            string url = $"{HOST}/api/closejob/ValidSerial?outboundRequestId={outboundRequestId}&type={type}&sn={serial}&phone={phone}";
            return await ServiceHelper.GetAsync<SerialValidationViewModel>(token, url);
        }

        public async Task<ResponseServiceViewModel> GetCloseJobCallLogAsync<CloseJobCallLogViewModel>(string token, Guid outboundRequestId)
        {
            string url = $"{HOST}/api/closejob/CallLog?outboundRequestId={outboundRequestId}";
            return await ServiceHelper.GetAsync<CloseJobCallLogViewModel>(token, url);
        }

        /// <summary>
        /// The bool prints as True or False in the query, and ServiceHelper parses the reply as
        /// bool.
        /// </summary>
        public async Task<ResponseServiceViewModel> MerchantConfirmUse(string token, Guid outboundRequestId, Guid stockItemId, bool confirm)
        {

            string url = $"{HOST}/api/closejob/confirm/use?outboundRequestId={outboundRequestId}&stockItemId={stockItemId}&confirm={confirm}";
            return await ServiceHelper.PostAsync<bool>(token, url);
        }

        /// <summary>
        /// Same as MerchantConfirmUse but on the confirm/return path, for a returned stock item.
        /// </summary>
        public async Task<ResponseServiceViewModel> MerchantConfirmReturn(string token, Guid outboundRequestId, Guid stockItemId, bool confirm)
        {

            string url = $"{HOST}/api/closejob/confirm/return?outboundRequestId={outboundRequestId}&stockItemId={stockItemId}&confirm={confirm}";

            return await ServiceHelper.PostAsync<bool>(token, url);
        }

        /// <summary>
        /// Uses ServiceHelper.Post rather than PostAsync and returns ApiResponse&lt;bool&gt;, so
        /// callers read a different result type than the ResponseServiceViewModel methods give
        /// them.
        /// </summary>
        public async Task<ApiResponse<bool>> CreateVoc(string token, Guid outboundRequestId, int score)
        {

            string url = $"{HOST}/api/closejob/voc/confirm?outboundRequestId={outboundRequestId}&score={score}";

            return await ServiceHelper.Post<bool>(token, url);
        }

        /// <summary>
        /// Uses ServiceHelper.Get and returns ApiResponse&lt;VocModel&gt; with the link data.
        /// </summary>
        public async Task<ApiResponse<VocModel>> GetVocLink(string token, Guid outboundRequestId)
        {
            string url = $"{HOST}/api/closejob/voc/link?outboundRequestId={outboundRequestId}";

            return await ServiceHelper.Get<VocModel>(token, url);
        }

        /// <summary>
        /// Uploads an attachment for any step given its step id. The token comes from App.Token,
        /// not a parameter. Result is true on a success status and false with the wrapper's message
        /// otherwise.
        /// </summary>
        public async Task<ServiceResult<bool>> UploadAttachment(Guid outboundRequestId, Guid processStepId, MediaFile media)
        {
            ServiceResult<bool> result = new ServiceResult<bool>();

            string url = $"{HOST}/api/closejob/attachment?OutboundRequestId={outboundRequestId}&CloseJobProcessStepId={processStepId}";

            var client = new HttpClientWraper();

            client.DefaultRequestHeaders.Add("Authorization", App.Token);

            // Path.GetFileName keeps only the last path part, so a path ending in photos/a.jpg
            // gives a.jpg; a null path gives null.
            string fileName = Path.GetFileName(media.Path);

            var fileList = new List<UploadFileModel> {
                                                    new UploadFileModel { FileStream = media.GetStream(), FileName = fileName }
                                                    };


            HttpClientResult response = await client.UploadAsync(url, fileList);


            if (response.IsSuccessStatusCode)
            {
                string json = await response.Content.ReadAsStringAsync();
                MobileResultModel model = JsonConvert.DeserializeObject<MobileResultModel>(json);
                result.Result = true;
            }
            else
            {
                result.Result = false;
                result.Message = response.Message;
            }

            return result;
        }

        /// <summary>
        /// Has nothing to release, since each method creates its own client and the class holds no
        /// instance fields.
        /// </summary>
        public void Dispose()
        {

        }
    }
}
