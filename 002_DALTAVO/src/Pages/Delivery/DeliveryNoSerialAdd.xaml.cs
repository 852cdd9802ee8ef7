/*
 * Lets the user add one non-serial delivery item for a given category. Tapping the model row
 * listens once for a stock-item pick and pushes the picker list, and the pick fills the labels and
 * is stored. Saving checks the pick and a positive quantity, builds a new view model from them,
 * broadcasts it as a new item and closes the page.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using DALTAVO.Model.CloseJob;
using DALTAVO.ViewModel;
using Plugin.DeviceOrientation;
using Plugin.DeviceOrientation.Abstractions;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DALTAVO.Pages.Delivery
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DeliveryNoSerialAdd : ContentPage
    {
        private string _type;
        /// <summary>
        /// Set only by the pick handler; btnSave_Clicked reads its id and flags once the label
        /// checks pass.
        /// </summary>
        private EquipmentModel _stockItemModel;
        public DeliveryNoSerialAdd(string type)
        {
            InitializeComponent();
            _type = type;
            tblName.Title = _type;
        }

        /// <summary>
        /// Any exception from popping is swallowed and null is returned, so the async void save
        /// handler does not throw here.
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
            MessagingCenter.Subscribe<EquipmentModel>(this, "SelectStockItem",
                s =>
                {
                    MessagingCenter.Unsubscribe<EquipmentModel>(this, "SelectStockItem");
                    lblModelName.Text = s.ModelName;
                    lblPartNo.Text = s.PartNo;
                    _stockItemModel = s;
                });
            DeliveryStockItemList page = new DeliveryStockItemList(_type) { Title = "รายการ " + _type };
            Navigation.PushAsync(page);
        }

        private async void btnSave_Clicked(object sender, EventArgs e)
        {
            var model = new ReceiveJobItemViewModel();
            // Besides empty labels, this rejects the labels' prompt text, which means no model has
            // been picked yet.
            if (string.IsNullOrEmpty(lblModelName.Text) || string.IsNullOrEmpty(lblPartNo.Text) ||
                lblModelName.Text == "แตะ เพื่อเลือก Model" || lblPartNo.Text == "แตะ เพื่อเลือก PartNo")
            {
                await DisplayAlert("แจ้งเตือน", "กรุณาเลือก Model ก่อน", "ตกลง");
                return;
            }
            int qty;
            // Only a whole number above zero passes: "5" gives 5, while "0" or "abc" shows the
            // alert. This also keeps the later Convert.ToInt32 calls from throwing.
            if (!int.TryParse(receivedQty.Text, out qty) || qty <= 0)
            {
                await DisplayAlert("แจ้งเตือน", "กรุณาป้อนข้อมูลจำนวนมากกว่า 0", "ตกลง");
                return;
            }
            // Each added item gets a fresh id, and both quantities start at the typed value.
            model.FTP3MelvonorId = Guid.NewGuid();
            model.ModelName = lblModelName.Text;
            model.PartNo = lblPartNo.Text;
            model.IsSerial = false;
            model.IsNewInsert = true;
            model.Qty = Convert.ToInt32(receivedQty.Text);
            model.QtyReceived = Convert.ToInt32(receivedQty.Text);
            model.StockItemCategoryName = _type;
            model.StockItemId = _stockItemModel.StockItemId;
            model.IsScanRequire = _stockItemModel.IsScanRequire.GetValueOrDefault();
            model.IsSerial = _stockItemModel.IsSerial;
            MessagingCenter.Send(model, "NewNoSerialItem");
            await DoPopAsync();
        }
    }
}
