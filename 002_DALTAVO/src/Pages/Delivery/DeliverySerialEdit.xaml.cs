/*
 * Edits one delivery item's model, part number and serial number, keeping the working values in
 * the page's labels. The constructor copies the caller's view model into those labels. Tapping the
 * model pushes a stock item list and waits for one selection. Tapping the serial offers either a
 * barcode scan or a manual entry page. Save checks the labels, writes them back into the same view
 * model, broadcasts it as "EditSerial" and pops the page.
 */
using System;
using System.Threading.Tasks;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using DALTAVO.Services;
using DALTAVO.ViewModel;
using DALTAVO.Model.CloseJob;

namespace DALTAVO.Pages.Delivery
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DeliverySerialEdit : ContentPage
    {
        /// <summary>
        /// The caller's own instance, so every write to it is seen by whoever passed it in.
        /// </summary>
        ReceiveJobItemViewModel _model;
        /// <summary>
        /// Stays null until a model is picked from the list; save then keeps the item's existing
        /// StockItemId.
        /// </summary>
        Guid? _stockItemId;
        public DeliverySerialEdit(ReceiveJobItemViewModel model)
        {
            InitializeComponent();
            _model = model;
            tblName.Title = _model.StockItemCategoryName;
            lblModelName.Text = _model.ModelName;
            lblPartNo.Text = _model.PartNo;
            lblSerialNo.Text = _model.SerialNo;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }

        /// <summary>
        /// Returns the popped page, or null if PopAsync throws, because any exception is swallowed
        /// here.
        /// </summary>
        public async Task<Page> DoPopAsync()
        {
            try
            {
                var p = await this.Navigation.PopAsync();
                return p;
            }
            catch
            {
                return null;
            }
        }

        private void modelName_Tapped(object sender, EventArgs e)
        {
            // One-shot subscription: the handler unsubscribes itself, so only the first selection
            // from the pushed list is applied. It updates the labels and keeps the picked stock
            // item; _model is written on save.
            MessagingCenter.Subscribe<EquipmentModel>(this, "SelectStockItem", (s) =>
            {
                MessagingCenter.Unsubscribe<EquipmentModel>(this, "SelectStockItem");
                lblModelName.Text = s.ModelName;
                lblPartNo.Text = s.PartNo;
                _stockItemId = s.StockItemId;
            });
            var list = new DeliveryStockItemList(_model.StockItemCategoryName);
            list.Title = "รายการ " + _model.StockItemCategoryName;
            Navigation.PushAsync(list);
        }

        async void SerialScan_Tapped(object sender, EventArgs e)
        {
            // The sheet returns the chosen button's text, so the branches match on exact strings;
            // cancel, the destructive button or a dismissed sheet match neither and nothing
            // changes.
            string action = await DisplayActionSheet("เลือกวิธีการกรอกข้อมูล Serial No",
            "ยกเลิก", "ตกลง", "Scan", "กรอกข้อมูล Serial No");

            if (action == "Scan")
            {
                BarcodeService bs = new BarcodeService();
                // Only the label changes here; _model.SerialNo is set on save.
                string qrCode = await bs.Scan(true);
                lblSerialNo.Text = qrCode;
            }
            else if (action == "กรอกข้อมูล Serial No")
            {
                // Unlike model selection, manual entry writes _model.SerialNo at once, before
                // save. The current label text seeds the input page.
                MessagingCenter.Subscribe<string>(this, "InputSerialNo", (s) =>
                {
                    MessagingCenter.Unsubscribe<string>(this, "InputSerialNo");
                    _model.SerialNo = s;
                    lblSerialNo.Text = s;
                });
                var DeliveryInputSerial = new DeliveryInputSerial(lblSerialNo.Text);
                DeliveryInputSerial.Title = "กรอกข้อมูล Serial " + _model.StockItemCategoryName;
                await Navigation.PushAsync(DeliveryInputSerial);
            }

        }

        async void btnSave_Clicked(object sender, EventArgs e)
        {
            // Validation reads the labels, so values loaded by the constructor pass without being
            // edited.
            if (string.IsNullOrEmpty(lblModelName.Text) || string.IsNullOrEmpty(lblPartNo.Text))
            {
                await DisplayAlert("แจ้งเตือน", "กรุณาเลือก Model ก่อน", "ตกลง");
                return;
            }
            if (string.IsNullOrEmpty(lblSerialNo.Text))
            {
                await DisplayAlert("แจ้งเตือน", "กรุณาป้อนข้อมูล Serial Number", "ตกลง");
                return;
            }

            _model.ModelName = lblModelName.Text;
            _model.SerialNo = lblSerialNo.Text;
            _model.PartNo = lblPartNo.Text;
            // With no model picked, _stockItemId is null and the previous StockItemId stays; after
            // a pick the new id replaces it.
            _model.StockItemId = _stockItemId ?? _model.StockItemId;
            // Subscribers receive the same instance that was just updated, and the page is popped
            // only after sending.
            MessagingCenter.Send<ReceiveJobItemViewModel>(_model, "EditSerial");
            await DoPopAsync();
        }

    }
}
