/*
 * Data for a job worksheet preview; ValidDate is non-nullable, so it reads DateTime.MinValue when
 * never set.
 */
using System;

namespace DALTAVO.Models
{
    public class PreviewWorksheet
    {
        public Guid OutboundRequestId { get; set; }
        public string JobNo { get; set; }
        public string MerchantName { get; set; }
        public string TechnicianName { get; set; }
        public string SolutionName { get; set; }
        public string UniqueKey { get; set; }
        public DateTime ValidDate { get; set; }
    }
}
