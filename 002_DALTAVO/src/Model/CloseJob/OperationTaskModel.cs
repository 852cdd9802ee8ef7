/*
 * One operation task of a job. UserData is the only property that raises PropertyChanged, so bound
 * views refresh only when the user's entry changes.
 */
using System;
using System.ComponentModel;

namespace DALTAVO.Model.CloseJob
{
    public class OperationTaskModel : INotifyPropertyChanged
    {
        public Guid OutboundRequestId { get; set; }
        public Guid OperationTaskListConfigId { get; set; }
        public int? Ranking { get; set; }
        public string ProfileName { get; set; }
        public string TaskName { get; set; }
        public string TaskDescription { get; set; }

        private string _userData;
        public string UserData
        {
            get { return _userData; }
            set
            {
                // The event fires on every set, even when the new value equals the old one.
                _userData = value;
                this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("UserData"));
            }
        }
        public event PropertyChangedEventHandler PropertyChanged;
    }
}
