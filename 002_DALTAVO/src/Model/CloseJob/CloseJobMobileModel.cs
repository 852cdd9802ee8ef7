/*
 * Holds two close-job shapes. The first is a configured process step with its name, ranking and
 * attachment, browse and capture flags. The second is a mobile close-job record that ties an
 * outbound request to check-in and check-out times, reason ids, a position and odometer readings.
 */
using System;

namespace DALTAVO.Model.CloseJob
{
    public class CloseJobProcessStepModel
    {
        public string ProfileName { get; set; }
        public Guid CloseJobProcessStepId { get; set; }
        public string StepName { get; set; }
        public string Description { get; set; }
        public int Ranking { get; set; }
        /// <summary>
        /// IsReady and IsRequire are nullable, so besides true and false they have a third, unset
        /// state.
        /// </summary>
        public bool? IsReady { get; set; }
        public bool? IsRequire { get; set; }
        public bool IsAttachment { get; set; }
        public bool IsBrowse { get; set; }
        public bool IsCapture { get; set; }
    }


    public class CloseJobMobileModel
    {
        public Guid OutboundRequestId { get; set; }
        public DateTime? CheckinDateTime { get; set; }
        public DateTime? CheckOutDateTime { get; set; }
        public Guid? CallReasonId { get; set; }
        public Guid? OnsiteReasonId { get; set; }
        public double? Ladtitude { get; set; }
        public double? Longitude { get; set; }
        public int? OdometerStart { get; set; }
        public int? OdometerEnd { get; set; }
    }

}
