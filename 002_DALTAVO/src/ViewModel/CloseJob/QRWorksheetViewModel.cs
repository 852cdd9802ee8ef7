/*
 * Plain data holder for a job's QR worksheet, including a unique key and validity date; it raises
 * no change notifications.
 */
using System;

namespace DALTAVO.ViewModel.CloseJob
{
    public  class QRWorksheetViewModel
    {
        public System.Guid OutboundRequestId { get; set; }
        public string JobNo { get; set; }
        public string MerchantName { get; set; }
        public string TechnicianName { get; set; }
        public string SolutionName { get; set; }
        public string UniqueKey { get; set; }
        public DateTime ValidDate { get; set; }
    }

    
}
