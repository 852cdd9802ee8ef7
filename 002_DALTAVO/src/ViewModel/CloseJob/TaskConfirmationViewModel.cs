/*
 * Holds the used and returned close-job items plus a busy flag for a confirmation page, with each
 * setter notifying bindings.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace DALTAVO.ViewModel.CloseJob
{
    public class TaskConfirmationViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        private bool _isBusy ;
        private ObservableCollection<CloseJobItemViewModel> _useItem,_returnItem;


        public ObservableCollection<CloseJobItemViewModel> ReturnItem
        {
            get
            {
                return _returnItem;
            }
            set
            {
                _returnItem = value;
                // This fires only when the whole collection is replaced. In-place adds and removes
                // are reported by the ObservableCollection itself.
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("ReturnItem"));
            }
        }
        public ObservableCollection<CloseJobItemViewModel> UseItem
        {
            get
            {
                return _useItem;
            }
            set
            {
                _useItem = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("UseItem"));
            }
        }
        public bool IsBusy
        {
            get
            {
                return _isBusy;
            }
            set
            {
                // This raises on every assignment, even when the value is unchanged, so bound busy
                // indicators re-evaluate each time.
                _isBusy = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("IsBusy"));
            }
        }
    }
}
