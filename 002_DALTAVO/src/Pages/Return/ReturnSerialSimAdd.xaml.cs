/*
 * Lets the user choose a SIM model from a stock list page, enter the SIM's serial and number, and
 * hand the result back as a return item. Tapping the model name subscribes to "SelectStockItem"
 * and then pushes the list page, which fills the model and part labels when an item is picked.
 * Saving checks the fields, builds a ReturnItemModel, sends it as "ReturnSim" and pops this page.
 */
using DALTAVO.Model.CloseJob;
using Plugin.DeviceOrientation;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DALTAVO.Pages.Return
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ReturnSerialSimAdd : ContentPage
    {
        public ReturnSerialSimAdd()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Pops this page and returns the popped page, or null if the pop throws, so callers never
        /// see a navigation exception.
        /// </summary>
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

        private void modelName_Tapped(object sender, EventArgs e)
        {
            // The subscription is made before the list page is pushed, and the callback
            // unsubscribes itself, so only the first selection fills the labels.
            MessagingCenter.Subscribe<EquipmentModel>(this, "SelectStockItem", (s) =>
            {
                MessagingCenter.Unsubscribe<EquipmentModel>(this, "SelectStockItem");

                lblModelName.Text = s.ModelName;
                lblPartNo.Text = s.PartNo;
            });

            // The same category string picks the list's items and builds its title.
            string itemCategory = "SIM";
            Pages.Delivery.DeliveryStockItemList page = new Pages.Delivery.DeliveryStockItemList(itemCategory);
            page.Title = "รายการ " + itemCategory;

            Navigation.PushAsync(page);
        }

        private async void btnSave_Clicked(object sender, EventArgs e)
        {
            Model.ReturnItemModel addItem = new Model.ReturnItemModel();

            // Model, serial and SIM number are checked in that order; the first empty one shows a
            // warning and returns, so nothing is sent.
            if (string.IsNullOrEmpty(lblModelName.Text) || string.IsNullOrEmpty(lblPartNo.Text))
            {
                await DisplayAlert("แจ้งเตือน", "กรุณาเลือก Model ก่อน", "ตกลง");
                return;
            }
            else if (string.IsNullOrEmpty(simSerial.Text))
            {
                await DisplayAlert("แจ้งเตือน", "กรุณาป้อนข้อมูล Serial Number", "ตกลง");
                return;
            }
            else if (string.IsNullOrEmpty(simNo.Text))
            {
                await DisplayAlert("แจ้งเตือน", "กรุณาป้อนข้อมูลหมายเลขซิม", "ตกลง");
                return;
            }

            addItem.ModelName = lblModelName.Text;
            addItem.SerialNo = simSerial.Text;

            addItem.PartNo = lblPartNo.Text;
            addItem.IsSerial = true;
            addItem.SerialNo = simSerial.Text;
            addItem.PhoneNo = simNo.Text;
            // Each SIM is a single serialised unit, so both quantities are fixed at one.
            addItem.Qty = 1;
            addItem.QtyReceived = 1;
            addItem.JobNo = jobNo.Text;



            // The item is sent before the pop, so "ReturnSim" subscribers get it while this page
            // is still on the stack.
            MessagingCenter.Send<Model.ReturnItemModel>(addItem, "ReturnSim");


            await DoPopAsync();
        }
    }

}
