/*
 * Plain data record for one call log entry: identifier, date, calling user, reason and a free-text
 * note.
 */
using System;
namespace DALTAVO.ViewModel.CloseJob
{
    public class CloseJobCallLogViewModel
    {
        public Guid CallLogId { get; set; }
        public DateTime CallDate { get; set; }
        public string CallUser { get; set; }
        public string CallReason { get; set; }
        public string Note { get; set; }
    }
}
