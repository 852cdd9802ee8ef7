/*
 * Plain data record of a call outcome: reason id and name, extra field list and caller id. None of
 * these properties raise change events.
 */
using System;
using System.Collections.Generic;
using DALTAVO.Model.CloseJob;
namespace DALTAVO.ViewModel.Job
{
    public class CallResultViewModel
    {
        public Guid CallReasonId { get; set; }
        public string CallReasonName { get; set; }
        public List<AdditionalFieldModel> CallAdditionalField { get; set; }
        public Guid CallerUserId { get; set; }
    }
}
