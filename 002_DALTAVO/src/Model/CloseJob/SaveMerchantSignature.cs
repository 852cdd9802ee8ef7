/*
 * Payload that bundles a signature and signer name with the used, returned and operation task
 * lists, the same three lists that SaveOperationTaskModel carries.
 */
using DALTAVO.ViewModel;
using System.Collections.Generic;

namespace DALTAVO.Model.CloseJob
{
    public class SaveMerchantSignature
    {
        public string Signature { get; set; }
        public string SignatureName { get; set; }
        public string MerchantUnsatify { get; set; }
        public List<ReceiveJobItemViewModel> UseItemList { get; set; }
        public List<ReceiveJobItemViewModel> ReturnItemList { get; set; }
        public List<OperationTaskModel> OperationTaskItemList { get; set; }
    }
}
