/*
 * Read-side detail of one job: project and job identity, status strings, problem and solution
 * text, and the call record. It also holds the merchant's contact details and position, the
 * captured signature, and the terminal's software, communication, network and SIM settings. Every
 * timestamp is a nullable DateTime, so a missing time is null rather than a default date.
 */
using System;

namespace DALTAVO.Model.CloseJob
{
    public class JobDetailModel
    {
        public Guid OutboundRequestId { get; set; }
        public string ProjectName { get; set; }
        public string JobNo { get; set; }
        public string JobType { get; set; }
        public string TypeOfServiceFee { get; set; }
        public string JobDetail { get; set; }
        public string Remark { get; set; }
        public DateTime? CommitDateTime { get; set; }
        public string MobileStatus { get; set; }
        public string JobStatus { get; set; }
        public string DeliveryStatus { get; set; }
        public DateTime? DeliveryReceivedDateTime { get; set; }
        public string Problem { get; set; }
        public string Solution { get; set; }
        public DateTime? ServiceDateTime { get; set; }
        public DateTime? FinishDateTime { get; set; }
        public DateTime? CloseJobDateTime { get; set; }
        public string CloseJobUser { get; set; }
        public string KCIResult { get; set; }
        public DateTime? KCIDateTime { get; set; }
        public string CallReason { get; set; }
        public string CallPhoneNo { get; set; }
        public string CallContact { get; set; }
        public string CallUserName { get; set; }
        public DateTime? CallDateTime { get; set; }
        public string MerchantId { get; set; }
        public string MerchantName { get; set; }
        public string MerchantAddress { get; set; }
        /// <summary>
        /// The merchant position is decimal? here, unlike the double? used by JobModel and the
        /// location models, so values must be converted when copied between them.
        /// </summary>
        public decimal? MerchantLatitude { get; set; }
        public decimal? MerchantLongitude { get; set; }
        public string MerchantContact { get; set; }
        public string MerchantContactPhone { get; set; }
        /// <summary>
        /// Signature and SignatureName are plain strings; this class neither parses nor checks
        /// their content.
        /// </summary>
        public string Signature { get; set; }
        public string SignatureName { get; set; }
        public string TerminalId { get; set; }
        public string TerminalSoftware { get; set; }
        public string TerminalRequestCommunication { get; set; }
        public string TerminalResultCommunication { get; set; }
        public string TerminalRequestModel { get; set; }
        public string TerminalHeaderLine1 { get; set; }
        public string TerminalHeaderLine2 { get; set; }
        public string TerminalHeaderLine3 { get; set; }
        /// <summary>
        /// Init IP and port are kept apart from TerminalIP, subnet and gateway, and all of them are
        /// strings with no format check.
        /// </summary>
        public string TerminalIPInit { get; set; }
        public string TerminalPortInit { get; set; }
        public string TerminalIP { get; set; }
        public string TerminalSubnet { get; set; }
        public string TerminalGateway { get; set; }
        public string TerminalSimProvider { get; set; }
        public string TerminalSimNo { get; set; }
        public string TerminalSimSerial { get; set; }
    }
}
