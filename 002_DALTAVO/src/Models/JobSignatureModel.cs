/*
 * Pairs a job id with a signature string and the signer's name.
 */
using System;

namespace DALTAVO.Models
{
    public class JobSignatureModel
    {
        public Guid OutboundRequestId { get; set; }
        public string Signature { get; set; }
        public string SignatureName { get; set; }
    }
}
