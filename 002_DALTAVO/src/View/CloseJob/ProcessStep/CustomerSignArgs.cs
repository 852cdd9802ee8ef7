/*
 * Holds the outcome of a customer signature step: an accept flag, an email and reason text, a
 * Base64 signature image with its name, and a SaveOperationTaskModel.
 */
using DALTAVO.Model.CloseJob;

namespace DALTAVO.View.CloseJob.ProcessStep
{
    public class CustomerSignArgs
    {
        public bool IsAccept { get; set; }
        public string MerchantEmail { get; set; }
        public string MerchantUnsitifyReason { get; set; }
        public string SignatureBase64Image { get; set; }
        public string SignatureName { get; set; }
        public SaveOperationTaskModel SaveOpertionTaskArgs { get; set; }
    }
}
