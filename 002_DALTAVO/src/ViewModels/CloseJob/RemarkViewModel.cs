/*
 * Collects a free-text remark and reports the outcome through one event. Confirming passes the
 * text to OnSuccess, cancelling passes null, and confirming with an empty remark shows a message
 * instead of raising the event.
 */
using System;
using DALTAVO.Services;
using Xamarin.Forms;
namespace DALTAVO.ViewModels.CloseJob
{
    public class RemarkViewModel : BaseViewModel
    {
        /// <summary>
        /// Subscribers tell a cancel from a confirm by the null argument.
        /// </summary>
        public event EventHandler<string> OnSuccess;

        string _userText;
        public string Remark
        {
            get { return _userText; }
            set { SetProperty(ref _userText, value); }
        }

        public Command ConfirmationCommand { get; set; }
        public Command CancellationCommand { get; set; }
        public RemarkViewModel()
        {
            ConfirmationCommand = new Command(() => ExecuteConfirmationCommand());
            CancellationCommand = new Command(() => ExecuteCancellationCommand());
        }

        void ExecuteConfirmationCommand()
        {
            // Only null and empty are rejected, so a remark of spaces such as "   " passes and is
            // raised.
            if (!string.IsNullOrEmpty(Remark))
            {
                OnSuccess?.Invoke(this, Remark);
            }
            else
            {
                MessageService.Show("โปรดกรอกข้อมูลเพื่อบันทึก");
            }
        }

        void ExecuteCancellationCommand()
        {
            OnSuccess?.Invoke(this, null);
        }
    }
}
