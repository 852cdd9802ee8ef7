/*
 * Describes an on-site reason with its type, ranking, behaviour flags and mapping code. A separate
 * class pairs a value with the additional field config it was entered for.
 */
using System;

namespace DALTAVO.Model.CloseJob
{
    public class OffOnSiteReasonModel
    {
        public Guid OnsiteReasonId { get; set; }
        public Guid OnsiteReasonTypeId { get; set; }
        public string OnsiteReasonTypeName { get; set; }
        public string OnsiteReasonName { get; set; }
        public int Ranking { get; set; }
        public bool IsReadOldInfo { get; set; }
        public bool IsUseNew { get; set; }
        public bool IsReturn { get; set; }
        public bool IsCloseJob { get; set; }
        public bool? IsComplete { get; set; }
        public bool IsResolutionRequire { get; set; }
        public bool IsContactRequire { get; set; }
        public string OperMapCode { get; set; }
        public string AdditionalAction { get; set; }
        /// <summary>
        /// ToString returns OnsiteReasonName, so anything that shows the object as text shows that
        /// name, or null if it is unset.
        /// </summary>
        public override string ToString()
        {
            return OnsiteReasonName;
        }
    }

    public class OffOnsiteReasonValueViewModel
    {
        public Guid AdditionalRequireFieldConfigId { get; set; }
        public string Value { get; set; }
    }


}
