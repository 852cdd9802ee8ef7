/*
 * Asks the user to re-enter or scan a terminal ID and compares it with the expected one before
 * confirming. Matching ignores case, every "X" and surrounding spaces. A match raises OnConfirm,
 * and a mismatch shows the configurable Message. Both OnConfirm and OnCancel fire before the page
 * pops itself from the navigation stack, and a failed pop is swallowed and yields null.
 */
using DALTAVO.Services;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DALTAVO.View.CloseJob.Control
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CloseJobConfirmationPage : ContentPage
    {
        /// <summary>
        /// Initialised with empty delegates so raising the events needs no subscribers.
        /// </summary>
        public event EventHandler OnConfirm = delegate { };
        public event EventHandler OnCancel = delegate { };
        public async Task<Page> DoPopAsync()
        {
            try
            {
                return await Navigation.PopAsync();
            }
            catch
            {
                return null;
            }
        }
        public string Message { get; set; }
        protected virtual async void Confirm(EventArgs e)
        {
            OnConfirm?.Invoke(this, e);
            await DoPopAsync();
        }
        protected virtual async void Cancel(EventArgs e)
        {
            OnCancel?.Invoke(this, e);
            await DoPopAsync();
        }
        public string TerminalId { get; set; }

        public  CloseJobConfirmationPage(string terminalId, bool allowScan = true, string message = @"Terminal Id ไม่ถูกต้อง กรุณาดูจากสลิปทดสอบและยืนยันอีกครั้ง")
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);

            TerminalId = terminalId;
            Message = message;

            // One flag both hides and disables the scan button. Tapping it replaces the text box
            // contents with the scanned result.
            btnScan.IsVisible = btnScan.IsEnabled = allowScan;
            var tagImage = new TapGestureRecognizer();
            tagImage.Tapped += async (s, e) =>
            {
                BarcodeService barcode = new BarcodeService();
                var resultScan = await barcode.Scan(true);
                this.txtTerminalId.Text = resultScan;
            };
            btnScan.GestureRecognizers.Add(tagImage);
        }

        private async void Confirm_Clicked(object sender, EventArgs e)
        {
            if (this.txtTerminalId.Text == null)
            {
                await DisplayAlert("แจ้งเตือน", "กรุณาระบุ Terminal Id", "Ok"); return;
            }
            // Example: entered "ab12x" becomes "AB12X" and then "AB12", so it matches an expected
            // "AB12" or "XAB12".
            if (this.txtTerminalId.Text.ToUpper().Replace("X", string.Empty).Trim() == this.TerminalId.ToUpper().Replace("X", string.Empty).Trim()) Confirm(new EventArgs());
            else
            {
                await DisplayAlert("แจ้งเตือน", this.Message, "Ok");
            }
        }

        private void Cancel_Clicked(object sender, EventArgs e)
        {
            Cancel(e);
        }
    }
}
