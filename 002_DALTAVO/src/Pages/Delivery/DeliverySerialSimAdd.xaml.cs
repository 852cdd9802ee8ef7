/*
 * Lets the user enter a SIM serial and phone number and checks them against the received job item
 * passed in. OnAppearing shows the model name and sets both length counters to "[0]". Each text
 * change updates its counter and rewires which handler btnSave runs. If the last four or more
 * characters typed match the stored value, both entries are filled with the stored full values.
 * Saving sends a new item through MessagingCenter under "NewSerialSim" and then pops the page.
 */
using DALTAVO.Helper.UI;
using DALTAVO.ViewModel;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DALTAVO.Pages.Delivery
{
	[XamlCompilation (XamlCompilationOptions.Compile)]
	public partial class DeliverySerialSimAdd : ContentPage
	{
		/// <summary>
		/// Source of the stored phone and serial that both Completed handlers match against.
		/// </summary>
		ReceiveJobItemViewModel _received;
		public DeliverySerialSimAdd(ReceiveJobItemViewModel received = null)
		{
			_received = received;
            InitializeComponent();

			modelName.PropertyChanged += ModelName_PropertyChanged;
		}

		/// <summary>
		/// A non-empty model name resets both counters to "[0]"; an empty name leaves them
		/// unchanged.
		/// </summary>
		void ModelName_PropertyChanged (object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			if (e.PropertyName.ToLower () == "text") {
				if (modelName.Text.Length > 0) {
					txtCntSimSerial.Text = "[0]";
					txtCntSimNo.Text = "[0]";
				}
			}
		}
		protected override void OnAppearing ()
		{
			modelName.Text = _received.ModelName;
			base.OnAppearing ();
			txtCntSimSerial.Text = "[0]";
			txtCntSimNo.Text = "[0]";
		}

		/// <summary>
		/// Returns the popped page, or null when PopAsync throws, so callers never see that
		/// exception.
		/// </summary>
		public async System.Threading.Tasks.Task<Page> DoPopAsync()
		{
			try
			{
				return await Navigation.PopAsync();
			}
			catch (Exception)
			{

				return null;
			}
		}
		/// <summary>
		/// SetHideSave attaches this to btnSave; it only shows an alert and saves nothing.
		/// </summary>
		async void btnCancel_Clicked (object sender, System.EventArgs e)
		{
			await DisplayAlert("แจ้งเตือน","กรุณาป้อนข้อมูลซิมให้ครบทุกรายการ","ตกลง");
		}

		async void btnSave_Clicked (object sender, System.EventArgs e)
		{
			ReceiveJobItemViewModel result = new ReceiveJobItemViewModel ();
			bool cansave = false;

			// Both entries must be non-empty; text made only of spaces still passes this check.
			if (string.IsNullOrEmpty (simSerial.Text)||string.IsNullOrEmpty(simNo.Text)) {
				await DisplayAlert ("แจ้งเตือน", "กรุณาป้อนข้อมูลซิมให้ครบทุกรายการ", "ตกลง");
			} else {
				result.SerialNo = simSerial.Text;
				result.PhoneNo = simNo.Text;
				result.QtyReceived = 1;
				cansave = true;
			}
			if (cansave) {
				// The new item is the message sender; the page is popped only after the message is
				// sent.
				MessagingCenter.Send<ReceiveJobItemViewModel> (result, "NewSerialSim");
				await DoPopAsync();
			}
		}

		void simNo_Completed (object sender, System.EventArgs e)
		{
			string f = this.simNo.Text;
			if (!string.IsNullOrEmpty(f)&&!string.IsNullOrEmpty(_received.PhoneNo))
			{
				// Example: stored 0812345678 and input 5678 pass both checks, so both entries take
				// the stored values. Trim affects only the length test; EndsWith uses the
				// untrimmed text.
				if (f.Trim().Length>=4 && _received.PhoneNo.EndsWith(f)) {
					simNo.Text= _received.PhoneNo;
					simSerial.Text = _received.SerialNo;
				} else
				{
					using (WorkingIndicator indicator = new WorkingIndicator()) {
						indicator.Show ("");
						indicator.SetError ("เบอร์มือถือ 4 ตัวท้ายที่ใส่ไม่ตรงกับฐานข้อมูล ให้ตรวจสอบอีกครั้ง หรือใส่เบอร์โทรให้ครบ 10 เพื่อยืนยันว่าได้รับเบอร์มือถือนี้ถูกต้องแล้ว***\n\n***เมื่อใส่เบอร์โทรเต็มหลักจะต้องใส่ SN SIM เต็มหลักด้วย ระบบจึงเปิดปุ่มบันทึกให้ใช้งานได้", TextAlignment.Start);
					}
				}
			}
		}

		void simSerial_Completed (object sender, System.EventArgs e)
		{
			string f = this.simSerial.Text;
			if (!string.IsNullOrEmpty (f) && !string.IsNullOrEmpty (_received.SerialNo)) {
				// Uses the same suffix rule as simNo_Completed, so a match on either entry fills
				// both entries.
				if (f.Trim ().Length >= 4 && _received.SerialNo.EndsWith(f)) {
					simNo.Text = _received.PhoneNo;
					simSerial.Text = _received.SerialNo;
				} else {
					using (WorkingIndicator indicator = new WorkingIndicator ()) {
						indicator.Show ("");
						indicator.SetError ("เลข SN SIM 4 ตัวท้ายไม่ตรงกับฐานข้อมูล ให้ตรวจสอบอีกครั้ง หรือใส่เลข SN เต็มหลัก (18-19 หลัก) เพื่อยันยันว่าได้รับ SIM SN นี้ถูกต้องแล้ว***\n\n***เมื่อใส่ SN SIM เต็มหลักจะต้องใส่เบอร์โทรเต็มหลักด้วย ระบบจึงเปิดปุ่มบันทึกให้ใช้งานได้", TextAlignment.Start);
					}
				}
			}
		}

	
		void simNo_PropertyChanged (object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			if (e.PropertyName?.ToLower() == "text") {
				// The counter shows the current length, so a ten-digit number shows "[10]".
				txtCntSimNo.Text = $"[{simNo.Text.Length}]";
				if (CheckShowSave ()) {
					SetShowSave ();
				} else {
					SetHideSave ();
				}
			}
		}

		void simSerial_PropertyChanged (object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{

			if (e.PropertyName?.ToLower() == "text") {
				txtCntSimSerial.Text = $"[{simSerial.Text.Length}]";
				if (CheckShowSave ()) {
					SetShowSave ();
				} else {
					SetHideSave ();
				}
			}
		}

		bool CheckShowSave()
		{
			return true;
		}

		void SetShowSave()
		{
			// Removing both handlers before adding one leaves exactly one attached, however often
			// the text changes.
			btnSave.Clicked -= btnCancel_Clicked;
			btnSave.Clicked -= btnSave_Clicked;
			btnSave.Clicked += btnSave_Clicked;
		}
		void SetHideSave()
		{
			btnSave.Clicked -= btnSave_Clicked;
			btnSave.Clicked -= btnCancel_Clicked;
			btnSave.Clicked += btnCancel_Clicked;
		}
	}
}
