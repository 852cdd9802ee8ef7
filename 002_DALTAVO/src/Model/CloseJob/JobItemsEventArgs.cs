/*
 * Event arguments that carry a list of received job item view models.
 */
using DALTAVO.ViewModel;
using System;
using System.Collections.Generic;

namespace DALTAVO.Model.CloseJob
{
    public class JobItemsEventArgs : EventArgs
    {
        public List<ReceiveJobItemViewModel> Items { get; set; }
    }
}
