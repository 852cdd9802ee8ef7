/*
 * Change-notifying model holding a single refresh flag for binding a view's refreshing state.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace DALTAVO.ViewModel
{
    class JobDetailFeedViewModel : INotifyPropertyChanged
    {
        #region INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// CallerMemberName supplies the calling member's name when none is passed; IsRefreshing
        /// passes its name explicitly.
        /// </summary>
        public void OnPropertyChanged([CallerMemberName] string propertyName = "")
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion

        private bool _isRefreshing;
        public bool IsRefreshing
        {
            get { return _isRefreshing; }
            set
            {
                // Notifies on every set, even if the flag did not change.
                _isRefreshing = value;
                OnPropertyChanged("IsRefreshing");
            }
        }
    }
}
