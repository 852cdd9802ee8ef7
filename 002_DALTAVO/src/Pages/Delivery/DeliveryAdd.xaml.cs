/*
 * Collects one new asset or SIM card entry, checks it, publishes it through MessagingCenter under
 * "NewAsset", and then pops the page. Serial numbers must come from the barcode scanner. The
 * isScan flag is set around each write the code makes to serialNo, so the property-changed handler
 * can tell scanned text from typed text and clear typed text. Turning AssetType on fixes the
 * quantity at 1.
 */
using DALTAVO.ViewModel;
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DALTAVO.Pages.Delivery
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class DeliveryAdd : ContentPage
	{
		/// <summary>
		/// True only while the code itself writes serialNo.Text, so serialNo_PropertyChanged keeps
		/// that write instead of clearing it.
		/// </summary>
		private bool isScan = false;
		/// <summary>
		/// A received item with a serial fills the field and marks the asset as serialized;
		/// wrapping the write in isScan stops it being rejected as typed input.
		/// </summary>
		public DeliveryAdd(ReceiveJobItemViewModel received = null)
		{
			InitializeComponent();
			if (received != null && !string.IsNullOrEmpty(received.SerialNo))
			{
				AssetType.On = true;
				isScan = true;
				serialNo.Text = received.SerialNo;
				isScan = false;
			}
		}

        /// <summary>
        /// If the pop throws, this returns null, so the exception never reaches the async void save
        /// handler.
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

		void Button_Clicked(object sender, EventArgs e)
		{
			
		}

		void ViewCell_Tapped(object sender, EventArgs e)
		{

		}

        async void btnSave_Clicked(object sender, EventArgs e)
        {
            ReceiveJobItemViewModel item = new ReceiveJobItemViewModel();
			bool cansave = false;
            // For a SIM card, either the serial or the phone number is enough, and the quantity is
            // always 1.
            if (IsSIM.On ==true)
            {
                if (string.IsNullOrEmpty(simSerial.Text) && string.IsNullOrEmpty(simNo.Text))
                {
                    await DisplayAlert("แจ้งเตือน", "กรุณาป้อนข้อมูลซิมอย่างน้อยหนึ่งรายการ", "ตกลง");
                }
                else
                {
                    item.ModelName = "SIM CARD";
                    item.SerialNo = simSerial.Text;
                    item.PhoneNo = simNo.Text;
                    item.IsSerial = true;
                    item.IsNewInsert = true;
					item.Qty = 1;
					item.QtyReceived = 1;
					cansave = true;
                }
            }
            else
            {
                item.ModelName = modelName.Text;
                item.SerialNo = serialNo.Text;
                item.PartNo = partNo.Text;
                item.IsSerial = AssetType.On;
                item.IsNewInsert = true;
                // A null quantity counts as 0; non-numeric text blocks saving.
                int qty = 0;
                // Example: "3" gives qty 3; "abc" fails to parse, so cansave is false and the
                // alert shows.
                cansave = receivedQty.Text == null || int.TryParse(receivedQty.Text, out qty);
                item.Qty = qty;
                item.QtyReceived = qty;
				if (!cansave)
				{
					await DisplayAlert("แจ้งเตือน", "กรุณาระบุจำนวน", "ตกลง");
				}
				// A serialized item also needs a serial, and this check can block saving even when
				// the quantity is valid.
				if(item.IsSerial == true && string.IsNullOrEmpty(serialNo.Text))
                {
					cansave = false;
					await DisplayAlert("แจ้งเตือน", "กรุณาป้อนข้อมูล Serial Number", "ตกลง");
                }
            }
            
            if (cansave)
            {
                // Subscribers to "NewAsset" receive the item, and then the page closes.
                MessagingCenter.Send<ReceiveJobItemViewModel>(item, "NewAsset");
                await DoPopAsync();
            }
            
        }

		private void serialNo_Tapped(object sender, EventArgs e)
		{
			Scan();
		}

		private async void serialNo_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName.ToUpper() == "TEXT")
			{
				// Non-blank text that was not written by the code is cleared, and the user is
				// offered a scan; clearing raises this event again with empty text, which passes
				// through.
				if (!string.IsNullOrEmpty(serialNo.Text.Trim()) && !isScan)
				{
					serialNo.Text = "";
					if (await DisplayAlert("Warning", "Serial Number ต้องสแกนเท่านั้น, คุณต้องการสแกนหรือไม่?", "ตกลง", "ยกเลิก"))
					{
						Scan();
					}
				}
			}
		}

		private async void Scan()
		{
			Services.BarcodeService scanner = new Services.BarcodeService();
			string usbBarcodeResult = await scanner.Scan(true);

			// The scanner result is written inside the isScan bracket so the change handler keeps
			// it.
			isScan = true;
			serialNo.Text = usbBarcodeResult;
			isScan = false;
		}

		private void AssetType_OnChanged(object sender, ToggledEventArgs e)
		{
			if (AssetType.On)
			{
				// A serialized asset counts as one unit, so the quantity is set to "1" and locked.
				receivedQty.Text = "1";
				receivedQty.IsEnabled = false;
			}
			else
			{
				receivedQty.IsEnabled = true;
			}
		}

        void IsSIM_OnChanged(object sender, ToggledEventArgs e)
        {
        }
	}
}
