/*
 * Asks the user to type or scan text that must match an expected value. A match raises
 * OnConfirmSuccess, a mismatch sets ErrorMessage, and cancelling raises OnCancellation. A scanned
 * barcode is written to UserText and checked through the same confirmation command, so typing and
 * scanning share one comparison.
 */
using System;
using System.Threading.Tasks;
using DALTAVO.Services;
using Xamarin.Forms;

namespace DALTAVO.ViewModels
{
    public class TextConfirmationViewModel : BaseViewModel
    {
        private string _userText;
        private string _errorMessage;

        public string ErrorMessage { get => _errorMessage; set => SetProperty(ref _errorMessage, value); }

        public string UserText
        {
            // Trimming happens on read, so the stored value keeps its spaces: " AB12 " is stored
            // as typed but reads and compares as "AB12".
            get => _userText?.Trim();
            set => SetProperty(ref _userText, value);
        }
        public string ExpectText { get; set; }
        public Command ConfirmationCommand { get; set; }
        public Command CancellationCommand { get; set; }
        public Command ScanBarcodeCommand { get; set; }
        public event EventHandler OnConfirmSuccess;
        public event EventHandler OnCancellation;

        /// <summary>
        /// Leaves ExpectText and all commands null.
        /// </summary>
        public TextConfirmationViewModel()
        {

        }

        public TextConfirmationViewModel(string expect)
        {
            ExpectText = expect;
            ConfirmationCommand = new Command(() => ExecuteConfirmationCommand());
            CancellationCommand = new Command(() => ExecuteCancellationCommand());
            ScanBarcodeCommand = new Command(async () => await ExecuteScanBarcodeCommand());
        }

        private void ExecuteConfirmationCommand()
        {
            // String equality is exact and case-sensitive: "ab12" does not match "AB12", and
            // ExpectText is compared untrimmed.
            if (ExpectText == UserText)
            {
                OnConfirmSuccess?.Invoke(this, new EventArgs()) ;
            }
            else
            {
                ErrorMessage = "ข้อมูลไม่ถูกต้อง กรุณาตรวจสอบอีกครั้ง";
            }
        }

        private void ExecuteCancellationCommand()
        {
            OnCancellation?.Invoke(this, new EventArgs());
        }

        private async Task ExecuteScanBarcodeCommand()
        {
            try
            {
                var _scanThis = new BarcodeService();
                var _scan_result = await _scanThis.Scan(true);
                // An empty or null scan result leaves UserText unchanged and runs no confirmation.
                if (!string.IsNullOrEmpty(_scan_result))
                {
                    UserText = _scan_result;
                    ConfirmationCommand.Execute(null);
                }
            }
            catch (Exception ex)
            {
                MessageService.Show(ex.Message);
            }            
        }
    }
}
