/*
 * Gathers the job, terminal and merchant details, the address, software, communication, solution,
 * technician, comment and operation task, each as a single string, together with a signature and
 * signer name.
 */
using System;

namespace DALTAVO.Models
{
    public class MerchantSignatureModel
    {
        public Guid OutboundRequestId { get; set; }
        public string JobNo { get; set; }
        public string JobType { get; set; }
        public string TerminalId { get; set; }
        public string MerchantId { get; set; }
        public string MerchantName { get; set; }
        public string MerchantAddress { get; set; }
        public string TerminalSoftware { get; set; }
        public string Communication { get; set; }
        public string Solution { get; set; }
        public string Technician { get; set; }
        public string Comment { get; set; }
        public string OperationTask { get; set; }
        public string Signature { get; set; }
        public string SignatureName { get; set; }
    }
}
