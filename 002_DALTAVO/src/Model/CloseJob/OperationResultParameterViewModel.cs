/*
 * Bundles the parameters sent after an operation: on-site and over-SLA field values, communication
 * details and a list of operation tasks.
 */
using System.Collections.Generic;
using DALTAVO.ViewModel.CloseJob;

namespace DALTAVO.Model.CloseJob
{
    public class OperationResultParameterViewModel
    {
        public List<OffOnsiteReasonValueViewModel> OffOnsiteParameters { get; set; }

        public List<OverSlaReasonValueViewModel> OverSlaParameters { get; set; }

        public CommunicationViewModel Communication { get; set; }

        public List<OperationTaskModel> OperationTaskItemList { get; set; }
    }
}
