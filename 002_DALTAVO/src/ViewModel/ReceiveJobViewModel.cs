/*
 * Job header with its received item list. ReceiveItems is null until assigned, and the list itself
 * raises no change events.
 */
using System.Collections.Generic;

namespace DALTAVO.ViewModel
{
    public class ReceiveJobViewModel
    {
        public string JobNo { get; set; }
        public string TID { get; set; }
        public string MID { get; set; }
        public string Bank { get; set; }
        public string Reason { get; set; }
        public bool IsComplete { get; set; }
        public List<ReceiveJobItemViewModel> ReceiveItems { get; set; }
    }
}
