/*
 * Summarises one job for a mobile list: identity, project, type, bank, appointment, merchant and
 * TID, and status strings. It also flags whether the job has a call, check-in, check-out,
 * signature and delivery receipt.
 */
using System;

namespace DALTAVO.Model.CloseJob
{
    public class JobMobileModel
    {        
        /// <summary>
        /// OutboundRequestId is nullable here, unlike in JobModel and JobDetailModel, so code that
        /// reads it must allow for a missing id.
        /// </summary>
        public Guid? OutboundRequestId { get; set; }
        public string ProjectName { get; set; }
        public string JobNo { get; set; }
        public string JobType { get; set; }
        public string Bank { get; set; }
        public DateTime? AppointmentDate { get; set; }
        public string JobDetail { get; set; }
        public string MerchantName { get; set; }
        public string TID { get; set; }
        public string UrgencyStatus { get; set; }
        public string JobStatus { get; set; }
        public bool IsCall { get; set; }
        public bool? IsCallComplete { get; set; }
        public bool IsCheckIn { get; set; }
        public bool IsCheckOut { get; set; }
        public bool IsSignature { get; set; }
        public bool IsDeliveryReceive { get; set; }
        public string TypeOfServiceFee { get; set; }
        public string TechnicialName { get; set; }
        public string WithdrawStatus { get; set; }
        public string Remark { get; set; }       
    }

}
