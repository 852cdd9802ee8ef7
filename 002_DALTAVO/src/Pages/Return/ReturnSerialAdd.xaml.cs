/*
 * Builds one serial-tracked return item from a model picked on a stock list page, a scanned serial
 * number and a quantity. The model pick comes back through a "SelectStockItem" message, subscribed
 * just before the list page is pushed. Saving checks the fields, publishes the item as
 * "ReturnSerialItem" and pops this page.
 */
using DALTAVO.Pages.Delivery;
using DALTAVO.Services;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DALTAVO.Pages.Return
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ReturnSerialAdd : ContentPage
    {
        /// <summary>
        /// Category label given by the caller; it becomes the table title and is passed to the
        /// stock list page.
        /// </summary>
        string _type;

        public ReturnSerialAdd(string type)
        {
            InitializeComponent();
            _type = type;
            tblName.Title = _type;
        }

        /// <summary>
        /// Any navigation failure is swallowed and yields null, so the save handler never throws
        /// here.
        /// </summary>
        public async Task<Page> DoPopAsync()
        {
            try
            {
                return await this.Navigation.PopAsync();
            }
            catch { return null; }
        }

        private void modelName_Tapped(object sender, EventArgs e)
        {
            // The handler unsubscribes on its first message, so only the first model picked fills
            // the labels.
            MessagingCenter.Subscribe<Model.CloseJob.EquipmentModel>(this, "SelectStockItem", (item) =>
            {
                MessagingCenter.Unsubscribe<Model.CloseJob.EquipmentModel>(this, "SelectStockItem");


                lblModelName.Text = item.ModelName;
                lblPartNo.Text = item.PartNo;
            
            });


            DeliveryStockItemList o = new DeliveryStockItemList(_type);
            o.Title = "รายการ " + _type;

            this.Navigation.PushAsync(o);
        }

        private async void SerialScan_Tapped(object sender, EventArgs e)
        {
            BarcodeService _barcodeService = new BarcodeService();
            // The scan result replaces the serial label as is.
            string result = await _barcodeService.Scan(true);
            lblSerialNo.Text = result;
        }

        private async void btnSave_Clicked(object sender, EventArgs e)
        {
            Model.ReturnItemModel item = new Model.ReturnItemModel();
            // Model is checked before serial, so only the first missing field is reported.
            if (string.IsNullOrEmpty(lblModelName.Text) || string.IsNullOrEmpty(lblPartNo.Text))
            {
                await this.DisplayAlert("แจ้งเตือน", "กรุณาเลือก Model ก่อน", "ตกลง");
                return;
            }
            if (string.IsNullOrEmpty(lblSerialNo.Text))
            {
                await this.DisplayAlert("แจ้งเตือน", "กรุณาป้อนข้อมูล Serial Number", "ตกลง");
                return;
            }

            item.ModelName = lblModelName.Text;
            item.SerialNo = lblSerialNo.Text;
            item.PartNo = lblPartNo.Text;
            item.IsSerial = true;
            // The quantity text must parse as an integer; the field starts at "1".
            int qty;
            if (!int.TryParse(receivedQty.Text, out qty))
            {
                await this.DisplayAlert("แจ้งเตือน", "กรุณาระบุจำนวน", "ตกลง");
                return;
            }
            item.Qty = qty;
            item.QtyReceived = qty;
            item.JobNo = jobNo.Text;

            // Whatever page subscribes to "ReturnSerialItem" receives the item before this page is
            // popped.
            MessagingCenter.Send(item, "ReturnSerialItem");

            await DoPopAsync();
        }
    }
}
