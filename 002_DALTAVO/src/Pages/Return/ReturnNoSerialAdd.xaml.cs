/*
 * Lets the user add a returned item that has no serial number. Tapping the model row subscribes to
 * "SelectStockItem" and opens a stock list page, whose selection fills the model and part labels.
 * Saving checks those labels and the quantity, builds a ReturnItemModel, sends it as
 * "ReturnNoSerialItem" and pops this page.
 */
using System;
using System.Threading.Tasks;
using DALTAVO.Model;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DALTAVO.Pages.Return
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ReturnNoSerialAdd : ContentPage
    {
        /// <summary>
        /// Set once by the constructor; used as the page title and passed to the stock list page.
        /// </summary>
        string _type;

        #region Constructors
        public ReturnNoSerialAdd(string type)
        {
            InitializeComponent();
            _type = type;
            tblName.Title = _type;
        }
        #endregion

        #region Page backwards Async
        public async Task<Page> DoPopAsync()
        {
            try
            {
                return await Navigation.PopAsync();
            }
            catch
            {
                // Any navigation failure is swallowed here; the save handler ignores the result.
                return null;
            }
        }
        #endregion

        private void modelName_Tapped(object sender, EventArgs e)
        {
            // The subscription is made before the list page is pushed so its selection is not
            // missed; the handler unsubscribes on its first message.
            MessagingCenter.Subscribe<DALTAVO.Model.CloseJob.EquipmentModel>(this, "SelectStockItem", (g) =>
            {
                MessagingCenter.Unsubscribe<Model.CloseJob.EquipmentModel>(this, "SelectStockItem");
                lblModelName.Text = g.ModelName;
                lblPartNo.Text = g.PartNo;
            });
            Delivery.DeliveryStockItemList f = new Delivery.DeliveryStockItemList(_type);
            f.Title = "รายการ " + _type;
            Navigation.PushAsync(f);
        }

        private async void btnSave_Clicked(object sender, EventArgs e)
        {
            ReturnItemModel model = new ReturnItemModel();
            if(string.IsNullOrEmpty(lblModelName.Text) || string.IsNullOrEmpty(lblPartNo.Text))
            {
                await DisplayAlert("แจ้งเตือน", "กรุณาเลือก Model ก่อน", "ตกลง");
                return;
            }
            model.ModelName = lblModelName.Text;
            model.PartNo = lblPartNo.Text;
            model.IsSerial = false;
            // Null text is taken as 0; empty or non-numeric input is rejected with an alert.
            int qty = 0;
            if (receivedQty.Text != null && !int.TryParse(receivedQty.Text, out qty))
            {
                await DisplayAlert("แจ้งเตือน", "กรุณาระบุจำนวน", "ตกลง");
                return;
            }
            model.Qty = qty;
            // Both quantities get the same value; for example, input "3" sets Qty and QtyReceived
            // to 3.
            model.QtyReceived = qty;
            model.JobNo = jobNo.Text;
            // The model is sent before popping, while this page is still subscribed-free but on
            // the stack.
            MessagingCenter.Send(model, "ReturnNoSerialItem");
            await DoPopAsync();
        }

    }
}
