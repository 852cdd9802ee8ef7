/*
 * Edits an existing non-serial delivery item in place. The constructor copies the item's model,
 * part number, received quantity and category into the page. A tap can re-pick the stock item
 * through the picker list. Saving checks the input, writes the labels, any new stock item id and
 * the quantity back into the same object, broadcasts it as an edit and closes the page.
 */
using System;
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
    public partial class DeliveryNoSerialEdit : ContentPage
    {
        private ReceiveJobItemViewModel _model;
        /// <summary>
        /// Null until a pick is made, so saving without re-picking keeps the item's existing
        /// StockItemId.
        /// </summary>
        private Guid? _stockItemId;
        public DeliveryNoSerialEdit(ReceiveJobItemViewModel model)
        {
            InitializeComponent();
            _model = model;
            lblModelName.Text = _model.ModelName;
            lblPartNo.Text = _model.PartNo;
            receivedQty.Text = _model.QtyReceived.ToString();
            tblName.Title = _model.StockItemCategoryName;
        }

        /// <summary>
        /// Returns null instead of throwing if popping fails.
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

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }

        private void modelName_Tapped(object sender, EventArgs e)
        {
            // The handler unsubscribes itself, so each tap takes exactly one pick. It updates the
            // labels and keeps the picked stock item; _model is written on save.
            MessagingCenter.Subscribe<EquipmentModel>(this, "SelectStockItem",
                s =>
                {
                    MessagingCenter.Unsubscribe<EquipmentModel>(this, "SelectStockItem");
                    lblModelName.Text = s.ModelName;
                    lblPartNo.Text = s.PartNo;
                    _stockItemId = s.StockItemId;
                });
            DeliveryStockItemList page = new DeliveryStockItemList(_model.StockItemCategoryName)
            {
                Title = "รายการ " + _model.StockItemCategoryName
            };
            Navigation.PushAsync(page);
        }

        private async void btnSave_Clicked(object sender, EventArgs e)
        {
            // Only emptiness is checked here, because the constructor fills the labels from the
            // item's own values.
            if (string.IsNullOrEmpty(lblModelName.Text) || string.IsNullOrEmpty(lblPartNo.Text))
            {
                await DisplayAlert("แจ้งเตือน", "กรุณาเลือก Model ก่อน", "ตกลง");
                return;
            }
            int qty;
            // Zero is rejected, and the alert points to deleting the item instead. An entry of "3"
            // passes and becomes QtyReceived 3.
            if (!int.TryParse(receivedQty.Text, out qty) || qty <= 0)
            {
                await DisplayAlert("แจ้งเตือน", "กรุณาป้อนข้อมูลจำนวนมากกว่า 0 หากต้องการป้อน 0 กรุณาใช้เมนู \"ลบ\"",
                    "ตกลง");
                return;
            }
            // Writes into the object the caller passed in, so the caller sees these changes even
            // without handling EditNoSerial. Qty is left as it was.
            _model.ModelName = lblModelName.Text;
            _model.PartNo = lblPartNo.Text;
            _model.StockItemId = _stockItemId ?? _model.StockItemId;
            _model.QtyReceived = Convert.ToInt32(receivedQty.Text);
            MessagingCenter.Send(_model, "EditNoSerial");
            await DoPopAsync();
        }
    }
}
