/*
 * Contract for the close-job flow. It covers listing organisation and personal jobs, searching by
 * job or terminal text, assigning and taking jobs, checking in with coordinates and checking out,
 * and loading and saving reason models. Each call carries the session token.
 */
using DALTAVO.ViewModel;
using System;
using System.Threading.Tasks;

namespace DALTAVO.Interface {
    /// <summary>
    /// Has no access modifier, so the interface is internal to its assembly.
    /// </summary>
    interface ICloseJobService {
        Task<ResponseServiceViewModel> GetOrganizationJob(string token);
        Task<ResponseServiceViewModel> GetPersonalJob(string token);
        Task<ResponseServiceViewModel> GetJobByJobOrTerminal(string token, string searchStr);
        Task<ResponseServiceViewModel> GetJobByOutboundRequestId(string token, Guid outboundRequestId);
        Task<ResponseServiceViewModel> CancelAssignment(string token, Guid outboundRequestId);
        Task<ResponseServiceViewModel> AssignJobToTechnician(string token, Guid contactId, Guid outboundRequestId);
        Task<ResponseServiceViewModel> TakeJob<T>(string token, Guid outboundRequestId);
        Task<ResponseServiceViewModel> CheckIn(string token, Guid outboundRequestId, double latitude, double longitude);
        /// <summary>
        /// The id is nullable here, unlike in CheckIn and CheckOut.
        /// </summary>
        Task<ResponseServiceViewModel> ClearCheckIn(string token, Guid? outboundRequestId);
        Task<ResponseServiceViewModel> CheckOut(string token, Guid outboundRequestId);
        Task<ResponseServiceViewModel> GetOnSiteReasonModel<T>(string token, Guid outboundRequestId);
        Task<ResponseServiceViewModel> GetOnCallReasonModel<T>(string token, Guid outboundRequestId);
        Task<ResponseServiceViewModel> GetOverdueReasonModel<T>(string token);
        Task<ResponseServiceViewModel> GetCloseJobProcessStepModel<T>(string token, Guid outboundRequestId);
        /// <summary>
        /// MobileResultModel on this method and the next is a method type parameter named like a
        /// type, so it is whatever the caller supplies and not a fixed class.
        /// </summary>
        Task<ResponseServiceViewModel> SaveCallReason<MobileResultModel>(string token, Guid OutboundRequest, Guid OnsiteReasonId);
        Task<ResponseServiceViewModel> SaveOnsiteReason<MobileResultModel>(string token, Guid OutboundRequest, Guid OnsiteReasonId);
    }
}
