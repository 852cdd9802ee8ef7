/*
 * Shows one received job item's model, part number and serial number, and lets the user edit or
 * delete it. Edit subscribes to "EditSerial" before pushing the edit page. When a
 * ReceiveJobItemViewModel arrives, the item is marked "Edit", takes the new value, is broadcast on
 * "ActionReceiveJobItem" and the page pops. Delete asks for confirmation, then marks, broadcasts
 * and pops the same way.
 */
using DALTAVO.Services;
using DALTAVO.ViewModel;
using Newtonsoft.Json;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Threading.Tasks;


namespace DALTAVO.Pages.Delivery
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DeliverySerialView : ContentPage
    {

        /// <summary>
        /// The shown item; its Action value tells "ActionReceiveJobItem" subscribers which change
        /// was made.
        /// </summary>
        ActionReceiveJobItemViewModel _item;

        public DeliverySerialView(ActionReceiveJobItemViewModel item)
        {
            InitializeComponent();
            _item = item;

            this.tblName.Title = _item.Item.StockItemCategoryName;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Returning here from the edit page without a saved result ends the pending edit.
            MessagingCenter.Unsubscribe<ReceiveJobItemViewModel>(this, "EditSerial");
            lblModelName.Text = _item.Item.ModelName;
            lblPartNo.Text = _item.Item.PartNo;
            lblSerialNo.Text = _item.Item.SerialNo;
        }

        public async Task<Page> DoPopAsync()
        {

            try
            {
                // Any exception from popping is swallowed and null returned instead.
                return await Navigation.PopAsync();
            }
            catch (Exception)
            {
                return null;
            }
        }

        void btnEdit_Clicked(object sender, EventArgs e)
        {
            MessagingCenter.Subscribe<ReceiveJobItemViewModel>
            (this, "EditSerial", async (s) => {
                // Unsubscribing first makes the handler run at most once per edit.
                MessagingCenter.Unsubscribe<ReceiveJobItemViewModel>(this, "EditSerial");

                _item.Action = "Edit";
                _item.Item = s;
                MessagingCenter.Send<ActionReceiveJobItemViewModel>(_item, "ActionReceiveJobItem");

                await DoPopAsync();
            });


            // The subscription above is registered before this push, so a result sent from the
            // edit page finds a listener.
            var page = new DeliverySerialEdit(_item.Item);
            page.Title = "แก้ไข " + _item.Item.StockItemCategoryName;
            Navigation.PushAsync(page);


        }

        async void btnDelete_Clicked(object sender, EventArgs e)
        {
            var answer = await DisplayAlert("คำเตือน!!", "คุณต้องการลบรายการนี้ใช่หรือไม่", "ตกลง", "ยกเลิก");
            // DisplayAlert returns true only for the accept button, so any other choice leaves the
            // item untouched.
            if (answer)
            {
                _item.Action = "Delete";

                MessagingCenter.Send<ActionReceiveJobItemViewModel>(_item, "ActionReceiveJobItem");

                await DoPopAsync();
            }

        }

    }
}
