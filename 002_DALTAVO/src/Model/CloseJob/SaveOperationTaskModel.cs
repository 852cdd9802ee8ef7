/*
 * Payload with the used and returned items, both typed as ReceiveJobItemViewModel, plus the
 * operation tasks to save.
 */
using DALTAVO.ViewModel;
using System.Collections.Generic;

namespace DALTAVO.Model.CloseJob
{
    public class SaveOperationTaskModel
    {
        public List<ReceiveJobItemViewModel> UseItemList { get; set; }
        public List<ReceiveJobItemViewModel> ReturnItemList { get; set; }
        public List<OperationTaskModel> OperationTaskItemList { get; set; }
    }
}
