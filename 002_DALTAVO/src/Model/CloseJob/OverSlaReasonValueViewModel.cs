/*
 * Pairs an additional required field config id with the value entered for it.
 */
using System;

namespace DALTAVO.Model.CloseJob
{
    public class OverSlaReasonValueViewModel
    {
        public Guid OverSLAReasonAdditionalRequireFieldConfigId { get; set; }
        public string Value { get; set; }
    }
}
