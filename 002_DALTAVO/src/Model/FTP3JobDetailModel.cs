/*
 * Job summary with job number, TID, MID, bank, reason and a completion flag, plus the list of
 * items received for the job.
 */
namespace DALTAVO.Model
{
    public class FTP3JobDetailModel
    {
        public string JobNo { get; set; }
        public string TID { get; set; }
        public string MID { get; set; }
        public string Bank { get; set; }        
        public string Reason { get; set; }
        public bool IsComplete { get; set; }
        public System.Collections.Generic.List<ReceiveItemModel> ReceiveItems { get; set; }
    }
}
