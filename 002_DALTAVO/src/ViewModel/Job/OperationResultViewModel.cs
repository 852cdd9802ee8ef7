/*
 * Plain data holder for operation results. The nullable flags and odometer values stay null until
 * set, which gives ConfirmInformation and MerchantAccept three states. The signature is kept as a
 * string.
 */
using System;

namespace DALTAVO.ViewModel.Job
{
    public class OperationResultViewModel
    {
        public bool? ConfirmInformation { get; set; }
        public Guid? RepeatJobInformationReasonId { get; set; }
        public string MerchantChangeInformationData { get; set; }
        public bool? MerchantAccept { get; set; }
        public string MerchantNotAcceptData { get; set; }
        public string SignatureData { get; set; }
        public string SignatureName { get; set; }
        public double? OdoMeterStart { get; set; }
        public double? OdemeterEnd { get; set; }
    }
}
