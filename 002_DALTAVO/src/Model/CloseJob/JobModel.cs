/*
 * Gathers everything about one job for the close-job flow: request and job identifiers, and
 * merchant and terminal details with their network and SIM settings. It also holds slip header
 * lines, the call outcome, the check-in state and three lists of item view models. It is a plain
 * data holder; nothing here fills or checks the fields, so the lists stay null until they are set.
 */
using DALTAVO.ViewModel;
using System;
using System.Collections.Generic;

namespace DALTAVO.Model.CloseJob
{
    public class JobModel
    {
       
        public Guid OutboundRequestId { get; set; }
        public string JobNo { get; set; }
        public string UrgencyStatus { get; set; }
        public string JobStatus { get; set; }
        public string JobType { get; set; }
        public DateTime? AppointmentDate { get; set; }
        public string JobDetail { get; set; }
        public string JobProblem { get; set; }
        public string JobLocation { get; set; }
        public string JobRemark { get; set; }
        public string MID { get; set; }
        public string MerchantName { get; set; }
        public string KeyAccount { get; set; }
        /// <summary>
        /// Coordinates are double? here, while JobDetailModel uses decimal? for the merchant
        /// position, so mapping between the two needs a conversion.
        /// </summary>
        public double? MerchantLatitude { get; set; }
        public double? MerchantLongitude { get; set; }
        public string Address { get; set; }
        public string District { get; set; }
        public string Province { get; set; }
        public string TID { get; set; }
        /// <summary>
        /// Terminal coordinates are held apart from the merchant's, and either pair can be null.
        /// </summary>
        public double? TerminalLadtitude { get; set; }
        public double? TerminalLongtitude { get; set; }
        public string TerminalModel { get; set; }
        public string TerminalSoftware { get; set; }
        public string TerminalCommunication { get; set; }
        public string TerminalLocation { get; set; }
        public string TerminalIP { get; set; }
        public string TerminalSubnet { get; set; }
        public string TerminalGateway { get; set; }
        public string IPInit { get; set; }
        public string PortInit { get; set; }
        public string IPServer { get; set; }
        public string PortServer { get; set; }
        public string SIMProvider { get; set; }
        public string SIMNumber { get; set; }
        public string SIMSerial { get; set; }
        public string TypeOfServiceFee { get; set; }
        public string Coordinator { get; set; }
        public string ContactPhone { get; set; }
        public string Reason { get; set; }
        public string SignatureData { get; set; }
        public string HeaderSlipLine1 { get; set; }
        public string HeaderSlipLine2 { get; set; }
        public string HeaderSlipLine3 { get; set; }
        public string TechnicialName { get; set; }
        public string DeliveryStatus { get; set; }
        public string KciResult { get; set; }
      
        /// <summary>
        /// Call fields: IsCall, the chosen call reason as both id and name, and the values entered
        /// for that reason's additional fields.
        /// </summary>
        public bool IsCall { get; set; }
        public Guid? CallReasonId { get; set; }
        public string CallReasonName { get; set; }
        public List<AdditionalFieldModel> OncallReasonParameterValue { get; set; }

        public DateTime? ActionDateTime { get; set; }
        public DateTime? FinishDateTime { get; set; }

        public bool IsCheckIn { get; set; }
        /// <summary>
        /// The delivery, old and return item lists share the ReceiveJobItemViewModel type that
        /// JobItemsEventArgs.Items also uses.
        /// </summary>
        public List<ReceiveJobItemViewModel> DeliveryItems { get; set; }
        public List<ReceiveJobItemViewModel> OldItems { get; set; }
        public List<ReceiveJobItemViewModel> ReturnItems { get; set; }
    }
}
