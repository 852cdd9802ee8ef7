/*
 * Collects one serialized stock item of the category passed to the constructor and broadcasts it
 * as a new row before closing. Picking a model pushes a stock list page and waits for a
 * "SelectStockItem" message. The serial comes either from a barcode scan or from an input page
 * that replies with "InputSerialNo". Each of these handlers unsubscribes itself when its first
 * message arrives. Save checks the labels and quantity, builds a ReceiveJobItemViewModel, sends it
 * as "NewSerialItem" and then pops this page.
 */
using System;
using System.Threading.Tasks;
using DALTAVO.Model.CloseJob;
using DALTAVO.Services;
using DALTAVO.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
 
namespace DALTAVO.Pages.Delivery
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DeliverySerialAdd : ContentPage
	{
        /// <summary>
        /// The category name is shown as the title, passed to the stock list and stored as the
        /// item's category.
        /// </summary>
        private string _type;
        /// <summary>
        /// Set only by the stock selection handler; Save reads its StockItemId.
        /// </summary>
        private EquipmentModel _stockItemModel;

		public DeliverySerialAdd (string type)
		{
            InitializeComponent();
            _type = type;
            tblName.Title = _type;

        }

        /// <summary>
        /// Returns null instead of throwing when the pop fails.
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

        private async void modelName_Tapped(object sender, EventArgs e)
        {
            // Subscribing before the push means the list page's reply is caught; unsubscribing
            // inside the handler limits it to one selection.
            MessagingCenter.Subscribe<EquipmentModel>(this, "SelectStockItem", (s) =>
            {
                MessagingCenter.Unsubscribe<EquipmentModel>(this, "SelectStockItem");                      
                    lblModelName.Text = s.ModelName;
                    lblPartNo.Text = s.PartNo;
                    _stockItemModel = s;
              
               
            });

            var stockList = new DeliveryStockItemList(_type)
            {
                Title = "รายการ " + _type
            };

            await Navigation.PushAsync(stockList);
        }

        private async void SerialScan_Tapped(object sender, EventArgs e)
        {
            var result = await DisplayActionSheet("เลือกวิธีการกรอกข้อมูล Serial No", "ยกเลิก", "ตกลง", new string[] { "Scan", "กรอกข้อมูล Serial No" });
            // Cancel or dismissing the sheet matches neither branch, so the serial label is left
            // as it was.
            if (result == "Scan")
            {
                var scaner = new BarcodeService();
                var mm = await scaner.Scan(true);
                // The scan result is written as is; an empty value is rejected later by Save.
                lblSerialNo.Text = mm;
            }
            else if (result == "กรอกข้อมูล Serial No")
            {
                MessagingCenter.Subscribe<string>(this, "InputSerialNo", (s) =>
                {
                    MessagingCenter.Unsubscribe<string>(this, "InputSerialNo");
                    lblSerialNo.Text = s;
                });

                var stockList = new DeliveryInputSerial(null)
                {
                    Title = "กรอกข้อมูล Serial " + _type
                };

                await Navigation.PushAsync(stockList);
            }
        }

        private async void btnSave_Clicked(object sender, EventArgs e)
        {
            var item = new ReceiveJobItemViewModel();
            // A label that still shows its prompt text counts as no model chosen.
            if (string.IsNullOrEmpty(lblModelName.Text) || string.IsNullOrEmpty(lblPartNo.Text) || lblModelName.Text == "แตะ เพื่อเลือก Model" || lblPartNo.Text == "แตะ เพื่อเลือก PartNo")
            {
                await DisplayAlert("แจ้งเตือน", "กรุณาเลือก Model ก่อน", "ตกลง");
                return;
            }
            if (string.IsNullOrEmpty(lblSerialNo.Text))
            {
                await DisplayAlert("แจ้งเตือน", "กรุณาป้อนข้อมูล Serial Number", "ตกลง");
                return;
            }

            int qty;
            // Quantity must parse as a positive integer, so "0", "-2" or "abc" are rejected, while
            // "5" sets both Qty and QtyReceived to 5.
            if (!int.TryParse(receivedQty.Text, out qty) || qty <= 0)
            {
                await DisplayAlert("แจ้งเตือน", "กรุณาป้อนข้อมูลจำนวนมากกว่า 0", "ตกลง");
                return;
            }

            item.FTP3MelvonorId = Guid.NewGuid();
            item.ModelName = lblModelName.Text;
            item.SerialNo = lblSerialNo.Text;
            item.PartNo = lblPartNo.Text;
            item.IsSerial = true;
            item.IsNewInsert = true;
            item.Qty = qty;
            item.QtyReceived = qty;
            item.StockItemCategoryName = _type;
            item.StockItemId = _stockItemModel.StockItemId;


            // Whatever page listens for "NewSerialItem" receives the item before this page is
            // popped.
            MessagingCenter.Send(item, "NewSerialItem");


            await DoPopAsync();
        }
    }
}
