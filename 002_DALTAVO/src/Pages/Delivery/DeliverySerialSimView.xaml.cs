/*
 * Shows one delivered serial/SIM item and reports the user's choice through the
 * "ActionReceiveJobItem" message. Edit subscribes to "EditSim" and opens the edit page; when that
 * page replies, the edited item replaces the wrapper's, Action becomes "Edit", the wrapper is sent
 * and this page pops. Delete confirms, sets Action "Delete", sends and pops.
 */
using DALTAVO.ViewModel;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DALTAVO.Pages.Delivery
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DeliverySerialSimView : ContentPage
    {
        /// <summary>
        /// Caller's wrapper; its Action and Item are changed here and it is the object sent back.
        /// </summary>
        ActionReceiveJobItemViewModel _item;

        public DeliverySerialSimView(ActionReceiveJobItemViewModel item)
        {
            InitializeComponent();

            _item = item;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Returning here from the edit page without a saved result ends the pending edit.
            Xamarin.Forms.MessagingCenter.Unsubscribe<ReceiveJobItemViewModel>(this, "EditSim");

            lblModelName.Text = _item.Item.ModelName;
            lblPartNo.Text = _item.Item.PartNo;
            lblSerialSim.Text = _item.Item.SerialNo;
            // A null PhoneNo shows as an empty label.
            lblSimNo.Text = _item.Item.PhoneNo != null ? _item.Item.PhoneNo.ToString() : "";
        }

        public async Task<Page> DoPopAsync()
        {
            try
            {
                return await Navigation.PopAsync();
            }
            catch
            {
                // Pop failures become a null result, so message handlers awaiting this don't
                // throw.
                return null;
            }
        }

        private void btnEdit_Clicked(object sender, EventArgs e)
        {
            Xamarin.Forms.MessagingCenter.Subscribe<ReceiveJobItemViewModel>(this, "EditSim", async s =>
            {
                // Unsubscribing first means one reply is handled once.
                Xamarin.Forms.MessagingCenter.Unsubscribe<ReceiveJobItemViewModel>(this, "EditSim");

                _item.Action = "Edit";
                _item.Item = s;

                Xamarin.Forms.MessagingCenter.Send(_item, "ActionReceiveJobItem");
                await DoPopAsync();
            });

            // Subscribing before the push keeps the edit page's reply from being dropped.
            var page = new DeliverySerialSimEdit(_item.Item);
            page.Title = "แก้ไข " + _item.Item.StockItemCategoryName;
            Navigation.PushAsync(page);
        }

        private async void btnDelete_Clicked(object sender, EventArgs e)
        {

            // Cancelling sends nothing and stays on this page.
            if (await DisplayAlert("คำเตือน!!", "คุณต้องการลบรายการนี้ใช่หรือไม่", "ตกลง", "ยกเลิก"))
            {
                _item.Action = "Delete";
                Xamarin.Forms.MessagingCenter.Send(_item, "ActionReceiveJobItem");
                await DoPopAsync();
            }
        }
    }
}
