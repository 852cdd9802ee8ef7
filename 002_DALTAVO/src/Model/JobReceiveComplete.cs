/*
 * Record of a completed job receipt: its id, job number, TID, MID, an optional commit date, the
 * holding technician and the node name.
 */
using System;

namespace DALTAVO.Model
{
    public class JobReceiveComplete
    {
        public Guid JobReceiveId { get; set; }
        public string JobNo { get; set; }
        public string TID { get; set; }
        public string MID { get; set; }
        public DateTime? CommitDate { get; set; }
        public string TechnicianHold { get; set; }
        public string NodeName { get; set; }
    }
}
