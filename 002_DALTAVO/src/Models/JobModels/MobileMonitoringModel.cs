/*
 * Monitoring row for one job. CommitDateTime is derived from PlanDate and the PlanTime string
 * rather than stored, and the action, finish and closed fields sit beside it.
 */
using DALTAVO.Helper;
using System;
using Xamarin.Forms;

namespace DALTAVO.Models.JobModels
{
    public class MobileMonitoringModel
    {
        public Guid OutboundRequestId { get; set; }
        public string JobNo { get; set; }
        public string JobType { get; set; }
        public string JobTypeCode { get; set; }

        public string MerchantName { get; set; }
        public DateTime? PlanDate { get; set; }
        public string PlanTime { get; set; }
        /// <summary>
        /// Recomputed on each read; it is null when PlanDate is null or when PlanTime, including a
        /// null PlanTime, does not parse as a TimeSpan.
        /// </summary>
        public DateTime? CommitDateTime
        {
            get
            {
                DateTime? result = null;
                TimeSpan time;
                if (PlanDate != null)
                {
                    if (TimeSpan.TryParse(PlanTime, out time))
                    {
                        // The parsed span is added to PlanDate as it is, so PlanDate at midnight
                        // with PlanTime "14:30" gives 14:30 that day.
                        result = PlanDate + time;
                    }
                    else
                    {
                        result = null;
                    }
                }
                else
                {
                    result = null;
                }

                return result;
            }
        }
        public DateTime? ActionDateTime { get; set; }
        public DateTime? FinishedDateTime { get; set; }
        public bool IsClosed { get; set; }
        public Guid? TechnicianContactId { get; set; }
        public Guid? OrganizationStructureId { get; set; }
    }
}
