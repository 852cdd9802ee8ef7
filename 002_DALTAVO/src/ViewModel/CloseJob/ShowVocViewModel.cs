/*
 * Holds the bank name and three caller-assigned commands for a page; Bank goes through the base
 * class's SetProperty helper.
 */
using DALTAVO.ViewModels;
using System.Windows.Input;

namespace DALTAVO.ViewModel.CloseJob
{
    public class ShowVocViewModel : BaseViewModel
    {
        private string _bank;
        public string Bank
        {
            get
            {
                return _bank;
            }
            set
            {
                this.SetProperty(ref _bank, value);
            }
        }

        /// <summary>
        /// The commands are plain auto-properties, so they must be set before binding takes place.
        /// </summary>
        public ICommand AcceptCommand { get; set; }
        public ICommand RejectCommand { get; set; }
        public ICommand SignCommand { get; set; }
    }
}
