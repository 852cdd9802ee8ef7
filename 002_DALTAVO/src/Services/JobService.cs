/*
 * Calls the close-job endpoints of the server to list personal, pending and special job cards and
 * to load one job's details, call reasons, call history and worksheet link. It also posts
 * check-in, check-out, merchant-call and signature actions. Three methods build requests with
 * RestClientAsync against App.Server, with an Authorization header from App.Token. The rest go
 * through the shared HttpClientSingleton with absolute URLs and put the request id in the query
 * string. Action methods turn the server's MobileResultModel into true or a thrown Exception
 * carrying the server message, so callers handle failure with try/catch rather than a false
 * result.
 */
using DALTAVO.CommonLibrary.Network;
using DALTAVO.Models;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using DALTAVO.ViewModel;
using DALTAVO.Messages;
using DALTAVO.Model;
using DALTAVO.Model.CloseJob;
using DALTAVO.ViewModel.CloseJob;

namespace DALTAVO.Services
{
    public class JobService : IDisposable
    {
        /// <summary>
        /// Taken from HttpClientSingleton.Instance in the constructor; Dispose leaves it untouched.
        /// </summary>
        private readonly HttpClientSingleton _http;

        public JobService()
        {
            _http = HttpClientSingleton.Instance;
        }

        /// <summary>
        /// Posts to /api/closejob/detail on App.Server, with the id as the outboundRequestId query
        /// value, and returns the reply as JobDetails.
        /// </summary>
        public async Task<JobDetails> GetJobDetail(Guid outboundRequestId)
        {
            var client = new RestClientAsync(App.Server);
            var result = await client.AddRequestHeader("Authorization", App.Token)
                .RequestPath("/api/closejob/detail")
                .AddQuery<Guid>("outboundRequestId", outboundRequestId, true)
                .PostAsync<JobDetails>();
            return result;
        }

        //
        // ดึงรายการ Job ที่มอบหมายให้
        //    - Post / No Parameters
        //
        public async Task<List<JobCard>> GetPersonalJob(object sender)
        {
            // Sends only the Authorization header from App.Token, with no body or query values.
            var client = new RestClientAsync(App.Server);
            var result = await client.AddRequestHeader("Authorization", App.Token)
                .RequestPath("/api/closejob/get/Person")
                .PostAsync<List<JobCard>>();
            return result;
        }


        //
        // บันทึก Signature
        //
        public async Task<JobSignatureModel> CreateSignature(JobSignatureModel data)
        {
            // Sends the signature model as the request object and returns the model the server
            // sends back.
            var client = new RestClientAsync(App.Server);
            var result = await client.AddRequestHeader("Authorization", App.Token)
                .RequestPath("/api/closejob/signature/merchant")
                .AddObject<JobSignatureModel>(data)
                .PostAsync<JobSignatureModel>();
            return result;
        }


        /// <summary>
        /// Pending jobs are read from the Person/Error endpoint and special jobs from
        /// Person/Special; neither call adds a header itself.
        /// </summary>
        public async Task<List<JobCard>> GetPersonalPendingJob()
        {
            var result = await _http.PostAsync<List<JobCard>>("https://jobs.example/api/closejob/get/Person/Error");
            return result;
        }

        public async Task<List<JobCard>> GetPersonalSpecialJob()
        {
            var result = await _http.PostAsync<List<JobCard>>("https://jobs.example/api/closejob/get/Person/Special");
            return result;
        }


        /// <summary>
        /// Lists the on-call reasons for one job. The Guid is appended in its default string form,
        /// for example 3f2504e0-4f89-11d3-9a0c-0305e82c3301.
        /// </summary>
        public async Task<List<DALTAVO.Model.CloseJob.OncallReasonModel>> GetCallReason(Guid outboundRequestId)
        {
            var result = await _http.GetAsync<List<DALTAVO.Model.CloseJob.OncallReasonModel>>(
                    $"https://jobs.example/api/closejob/OncallReason?OutboundRequestId=" + outboundRequestId);

            return result;
        }

        /// <summary>
        /// Lists the additional fields for one call reason, keyed by CallReasonId; ContactMerchant
        /// later sends their UserData back with each field's config id.
        /// </summary>
        public async Task<List<DALTAVO.Model.CloseJob.AdditionalFieldModel>> GetCallReasonAdditionalField(Guid reasonId)
        {
            var result = await _http.GetAsync<List<DALTAVO.Model.CloseJob.AdditionalFieldModel>>(
                $"https://jobs.example/api/closejob/OncallReason/Parameter?CallReasonId=" + reasonId);
            return result;
        }

        /// <summary>
        /// Reads the call log of one job as CloseJobCallLogViewModel items.
        /// </summary>
        public async Task<List<CloseJobCallLogViewModel>> GetCallHistory(Guid outboundRequestId)
        {
            var result = await _http.GetAsync<List<CloseJobCallLogViewModel>>(
                $"https://jobs.example/api/closejob/CallLog?outboundRequestId=" + outboundRequestId);
            return result;
        }

        /// <summary>
        /// Returns the worksheet preview link data for one job.
        /// </summary>
        public async Task<PreviewWorksheet> GetWorksheetPreview(Guid outboundRequestId)
        {
            var result = await _http.GetAsync<PreviewWorksheet>(
                $"https://jobs.example/api/closejob/Link/Worksheet?outboundRequestId=" + outboundRequestId);
            return result;
        }


        public async Task<JobDetailViewModel> GetCloseJobDetail(Guid outboundRequestId)
        {
            // The TaskCompletionSource is completed before it is awaited, so the method simply
            // returns the mapped view or null.
            var tcs = new TaskCompletionSource<JobDetailViewModel>();

            var result = await _http.PostAsync<DALTAVO.Model.CloseJob.JobModel>(
                $"https://jobs.example/api/closejob/job?OutboundRequestId="
                + outboundRequestId);

            // A null reply from the server call gives a null result rather than an exception.
            if (result != null)
            {
                // Renames server fields to view names, such as AppointmentDate to JobCommitDate,
                // MID to MerchantId, Coordinator to MerchantContact, Reason to SpecialRemark and
                // DeliveryItems to UsedItem. Two values are built: District Bang Rak and Province
                // Bangkok give MerchantAddress2 "Bang Rak Bangkok". MerchantLocation joins
                // latitude and longitude as text with a comma between them.
                var view = new JobDetailViewModel()
                {
                    OutboundRequestId = result.OutboundRequestId,
                    JobNo = result.JobNo,
                    UrgencyStatus = result.UrgencyStatus,
                    JobStatus = result.JobStatus,
                    JobCommitDate = result.AppointmentDate,
                    JobDeliveryStatus = result.DeliveryStatus,
                    JobDetail = result.JobDetail,
                    JobRemark = result.JobRemark,
                    JobProblem = result.JobProblem,
                    JobLocation = result.JobLocation,

                    MerchantId = result.MID,
                    MerchantName = result.MerchantName,
                    MerchantAddress = result.Address,
                    MerchantAddress2 = result.District + " " + result.Province,
                    MerchantLatitude = result.MerchantLatitude,
                    MerchantLogitude = result.MerchantLongitude,
                    MerchantLocation = result.MerchantLatitude + "," + result.MerchantLongitude,

                    TerminalId = result.TID,
                    TerminalSoftware = result.TerminalSoftware,
                    TerminalCommunication = result.TerminalCommunication,
                    TerminalModel = result.TerminalModel,
                    TerminalIP = result.TerminalIP,
                    TerminalSubnet = result.TerminalSubnet,
                    TerminalGateway = result.TerminalGateway,
                    IPInit = result.IPInit,
                    PortInit = result.PortInit,
                    IPServer = result.IPServer,
                    PortServer = result.PortServer,
                    SIMProvider = result.SIMProvider,
                    SIMNumber = result.SIMNumber,
                    SIMSerial = result.SIMSerial,
                    TypeOfServiceFee = result.TypeOfServiceFee,

                    MerchantContact = result.Coordinator,
                    MerchantContactPhone = result.ContactPhone,

                    SpecialRemark = result.Reason,

                    HeaderLine1 = result.HeaderSlipLine1,
                    HeaderLine2 = result.HeaderSlipLine2,
                    HeaderLine3 = result.HeaderSlipLine3,

                    IsCall = result.IsCall,
                    IsCheckIn = result.IsCheckIn,
                    JobType = result.JobType,

                    UsedItem = result.DeliveryItems,
                    OldItem = result.OldItems,
                    ReturnItem = result.ReturnItems,

                    KCIResult = result.KciResult,
                    ActionDateTime = result.ActionDateTime,
                    FinishDateTime = result.FinishDateTime,
                };
                tcs.SetResult(view);
            }
            else
            {
                tcs.SetResult(null);
            }

            return await tcs.Task;
        }

        /// <summary>
        /// Reads the OffOnsiteReason list for one job.
        /// </summary>
        public async Task<List<Model.CloseJob.OffOnSiteReasonModel>> GetOnSiteReason(Guid outboundRequestId)
        {
            var result = await _http.GetAsync<List<DALTAVO.Model.CloseJob.OffOnSiteReasonModel>>(
                $"https://jobs.example/api/closejob/OffOnsiteReason?OutboundRequestId=" + outboundRequestId);
            return result;
        }


        public async Task<bool> CheckIn(JobCheckInModel model)
        {
            // Check-in, check-out and their cancellations share one pattern: the server's
            // MobileResultModel decides the outcome. When Result is set the method returns true;
            // otherwise the task faults with an Exception whose message is the server's Message,
            // rethrown at the await below.
            var tcs = new TaskCompletionSource<bool>();

            // The query string comes from model.ToUrlString() and is appended after the question
            // mark as given.
            var url = $"https://jobs.example/api/closejob/CheckIn?" + model.ToUrlString();
            var result = await _http.PostAsync<MobileResultModel>(url);

            if (result.Result)
            {
                tcs.SetResult(true);
            }
            else
            {
                tcs.SetException(new Exception(result.Message));
            }

            return await tcs.Task;
        }

        /// <summary>
        /// Clears a recorded check-in and fails the same way CheckIn does.
        /// </summary>
        public async Task<bool> CancelCheckIn(Guid outboundRequestId)
        {
            var tcs = new TaskCompletionSource<bool>();
            var result = await _http.PostAsync<MobileResultModel>(
                $"https://jobs.example/api/closejob/ClearCheckIn?OutboundRequestId="
                + outboundRequestId);

            if (result.Result)
            {
                tcs.SetResult(true);
            }
            else
            {
                tcs.SetException(new Exception(result.Message));
            }

            return await tcs.Task;
        }



        /// <summary>
        /// Records check-out for the job by its id alone.
        /// </summary>
        public async Task<bool> CheckOut(Guid outboundRequestId)
        {
            var tcs = new TaskCompletionSource<bool>();
            var result = await _http.PostAsync<MobileResultModel>(
                $"https://jobs.example/api/closejob/CheckOut?OutboundRequestId="
                + outboundRequestId);

            if (result.Result)
            {
                tcs.SetResult(true);
            }
            else
            {
                tcs.SetException(new Exception(result.Message));
            }

            return await tcs.Task;
        }

        /// <summary>
        /// Clears a recorded check-out; a false Result surfaces as an Exception.
        /// </summary>
        public async Task<bool> CancelCheckOut(Guid outboundRequestId)
        {
            var tcs = new TaskCompletionSource<bool>();
            var result = await _http.PostAsync<MobileResultModel>(
                $"https://jobs.example/api/closejob/ClearCheckOut?OutboundRequestId="
                + outboundRequestId);

            if (result.Result)
            {
                tcs.SetResult(true);
            }
            else
            {
                tcs.SetException(new Exception(result.Message));
            }

            return await tcs.Task;
        }


        /// <summary>
        /// Reports a merchant call. The ids and the position travel in the URL, and the call
        /// reason's additional field values travel in the posted body.
        /// </summary>
        public async Task<bool> ContactMerchant(
            Guid outboundRequestId,
            Guid callReasonId,
            double latitude,
            double longitude,
            List<AdditionalFieldModel> additionalFields
            )
        {
            // The query names OutboundRequest, OnsiteReasonId, Ladtitude and longtitude are sent
            // exactly as written, with callReasonId under OnsiteReasonId. The doubles are
            // interpolated using the current culture's number format.
            var tcs = new TaskCompletionSource<bool>();

            // BuildUrl
            string url = $"https://jobs.example" +
                         $"/api/closejob/OncallReason" +
                         $"?OutboundRequest={outboundRequestId}" +
                         $"&OnsiteReasonId={callReasonId}" +
                         $"&Ladtitude={latitude}" +
                         $"&longtitude={longitude}";

            // Each additional field becomes a pair of its AdditionalRequireFieldConfigId and the
            // UserData entered for it. additionalFields must not be null; an empty list posts an
            // empty OncallParameters list.
            var oncallParams = new List<OncallReasonValueModel>();
            foreach (var item in additionalFields)
                oncallParams.Add(
                    new OncallReasonValueModel()
                    {
                        CallReasonAdditionalRequireFieldConfigId = item.AdditionalRequireFieldConfigId,
                        Value = item.UserData
                    });

            var postParams = new OncallUrlParameterModel() { OncallParameters = oncallParams };

            // This overload posts postParams along with the URL and reads a MobileResultModel
            // back.
            var result = await _http.PostAsync<MobileResultModel, OncallUrlParameterModel>
                         (url, postParams);

            if (result.Result)
            {
                tcs.SetResult(true);
            }
            else
            {
                tcs.SetException(new Exception(result.Message));
            }
            return await tcs.Task;
        }



        /// <summary>
        /// A null remark is sent as an empty value, and the remark is escaped for the query, so "no
        /// answer" goes out as no%20answer.
        /// </summary>
        public async Task<bool> CancelContactMerchant(Guid outboundRequestId, string remark)
        {
            var tcs = new TaskCompletionSource<bool>();
            var url = "https://jobs.example/api/closejob/CancelCall?outboundRequestId=" + outboundRequestId.ToString() + "&cancelRemark=" + Uri.EscapeDataString(remark ?? string.Empty);
            var result = await _http.PostAsync<MobileResultModel>(url);

            if (result.Result)
            {
                tcs.SetResult(true);
            }
            else
            {
                tcs.SetException(new Exception(result.Message));
            }
            return await tcs.Task;
        }

        /// <summary>
        /// Nothing is released here; the shared client stays alive after disposal.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
