/*
 * Summary of one job: bank, project, job number and type, fee type, terminal and merchant ids,
 * technician, plan date and time, and flags for delivery, call, check-in, check-out and signature.
 * IsCallComplete is nullable, and UrgencyStatus here is a stored string, unlike the computed one
 * in JobDetails.
 */
using System;

namespace DALTAVO.Models
{
    public class JobCard
    {
        public Guid OutboundRequestId { get; set; }
        public string Bank { get; set; }
        public string ProjectName { get; set; }
        public string JobNo { get; set; }
        public string JobType { get; set; }
        public string TypeOfServiceFee { get; set; }
        public string TID { get; set; }
        public string MerchantId { get; set; }
        public string MerchantName { get; set; }
        public string TechnicianName { get; set; }
        public DateTime? PlanDate { get; set; }
        public string PlanTime { get; set; }
        public DateTime? AppointmentDate { get; set; }
        public Guid JobStatusId { get; set; }
        public string WithdrawStatus { get; set; }
        public bool IsDeliveryReceive { get; set; }
        public string UrgencyStatus { get; set; }
        public bool IsCall { get; set; }
        public bool? IsCallComplete { get; set; }
        public bool IsCheckIn { get; set; }
        public bool IsCheckOut { get; set; }
        public bool IsSignature { get; set; }
    }
}
