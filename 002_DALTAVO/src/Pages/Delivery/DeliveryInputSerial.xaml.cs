/*
 * Page for entering a serial number, prefilled from the constructor argument when it appears; on
 * save it broadcasts the entered text through MessagingCenter and then pops back to the previous
 * page.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DALTAVO.Pages.Delivery
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DeliveryInputSerial : ContentPage
    {
        #region Staff Member Field & Property
        private string _serialNo;
        #endregion

        public DeliveryInputSerial(string serialNo = null)
        {
            InitializeComponent();

            _serialNo = serialNo;
        }

        public async Task<Page> DoPopAsync()
        {
            try
            {
                //Back Page
                return await Navigation.PopAsync();
            }
            catch { }
            // Any exception from PopAsync is discarded, and null is returned instead of the popped
            // page.
            return null;
        }

        protected override void OnAppearing()
        {
            if (!string.IsNullOrEmpty(_serialNo))
            {
                serialNo.Text = _serialNo;
            }
            base.OnAppearing();
        }

        async void btnSave_Clicked(object sender, EventArgs e)
        {
            // Empty text shows an alert and returns, so nothing is sent and the page stays open.
            if (string.IsNullOrEmpty(serialNo.Text))
            {
                await DisplayAlert("แจ้งเตือน", "กรุณากรอกข้อมูล Serial No ก่อน", "ตกลง");
                return;
            }

            // The text itself is the sender, so subscribers must listen for a string sender with
            // the "InputSerialNo" message.
            MessagingCenter.Send<string>(serialNo.Text, "InputSerialNo");
            await DoPopAsync();
        }
    }
}
