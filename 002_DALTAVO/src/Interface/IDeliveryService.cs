/*
 * Contract for delivery work. It covers status and completed lists, jobs per delivery id, details
 * per job number, package and asset scans, confirming a received quantity or a full receipt, and
 * closing a job as incomplete.
 */
using DALTAVO.ViewModel;
using System;
using System.Threading.Tasks;

namespace DALTAVO.Interface {
    public interface IDeliveryService {
        Task<ResponseServiceViewModel> GetDeliveryStatus(string token);
        Task<ResponseServiceViewModel> GetDeliveryComplete(string token, DateTime date);
        Task<ResponseServiceViewModel> GetDeliveryJobs(string token, Guid SGSDeliveryId);
        Task<ResponseServiceViewModel> GetDeliveryJobDetails(string token, string jobno);
        /// <summary>
        /// Returns only a bool, unlike the other members, which return a response view model.
        /// </summary>
        Task<bool> ScanPackaging(string token, string AWBNumber);
        Task<ResponseServiceViewModel> ScanAsset(string token, string JobNo, string ScanText);
        Task<ResponseServiceViewModel> ConfirmQtyReceive(string token, Guid FTP3MelvonorId, int QtyReceived);
        Task<ResponseServiceViewModel> CloseJobIncomplete(string token, string JobNo);
        Task<ResponseServiceViewModel> ConfirmReceive(string token, DeliveryConfirm ConfirmData);
    }
}
