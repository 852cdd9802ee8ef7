/*
 * Defines an on-call reason with its ranking, close-job and completion flags and mapping codes. It
 * also defines a value entered for one of the reason's additional fields, and a wrapper that
 * carries a list of those values as parameters.
 */
using System;
using System.Collections.Generic;

namespace DALTAVO.Model.CloseJob
{
    public class OncallReasonModel
    {
        public Guid CallReasonId { get; set; }
        public string OncallReasonName { get; set; }
        public int Ranking { get; set; }
        public bool IsCloseJob { get; set; }
        public bool? IsComplete { get; set; }
        public string OperMapCode { get; set; }
        public string VFName { get; set; }
        public string VFCode { get; set; }
    }

    public class OncallReasonValueModel
    {
        public Guid CallReasonAdditionalRequireFieldConfigId { get; set; }
        public string Value { get; set; }
    }

    public class OncallUrlParameterModel
    {
        public List<OncallReasonValueModel> OncallParameters { get; set; }
    }
}
