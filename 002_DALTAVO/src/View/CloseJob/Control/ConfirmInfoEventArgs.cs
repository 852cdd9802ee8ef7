/*
 * Event data carrying a yes/no result, a change detail text and an optional reason id.
 */
using System;

namespace DALTAVO.View.CloseJob.Control
{
    public class ConfirmInfoEventArgs : EventArgs
    {
        public bool Result { get; set; }
        public string ChangeDetail { get; set; }
        public Guid?  RepeatJobInformationReasonId { get; set; }
    }
}
