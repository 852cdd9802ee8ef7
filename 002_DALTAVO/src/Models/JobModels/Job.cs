/*
 * Minimal job record with bank, job number and type, fee type, terminal and merchant ids, merchant
 * name, and a plan date whose time is kept as a separate string.
 */
using System;

namespace DALTAVO.Models.JobModels
{
    public class Job
    {
        public Guid OutboundRequestId { get; set; }
        public string Bank { get; set; }
        public string JobNo { get; set; }
        public string JobType { get; set; }
        public string TypeOfServiceFee { get; set; }
        public string TerminalId { get; set; }
        public string MerchantId { get; set; }
        public string MerchantName { get; set; }
        public DateTime? PlanDate { get; set; }
        public string PlanTime { get; set; }
    }
}
