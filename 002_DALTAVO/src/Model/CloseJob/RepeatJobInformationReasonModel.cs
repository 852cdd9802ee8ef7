/*
 * A reason record with ranking and delete flag; IsMinorMajor is nullable, so it has three states.
 */
using System;

namespace DALTAVO.Model.CloseJob
{
    public class RepeatJobInformationReasonModel
    {
        public Guid RepeatJobInformationReasonId { get; set; }
        public int Ranking { get; set; }
        public string ReasonName { get; set; }
        public string Description { get; set; }
        public bool IsDelete { get; set; }
        public bool? IsMinorMajor { get; set; }
    }
}
