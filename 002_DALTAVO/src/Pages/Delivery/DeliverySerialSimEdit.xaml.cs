/*
 * Lets the user edit a SIM delivery line's model, part number, serial and phone number, then hands
 * the edited item back over MessagingCenter under "EditSim" and pops the page. The chosen model
 * name sets the required serial and phone lengths. Every text change recomputes the counters and
 * checks whether both fields are exactly full length. That check swaps the save button's Clicked
 * handler between the real save and a warning alert, so the button only saves when both lengths
 * match.
 */
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using DALTAVO.Helper.UI;
using DALTAVO.Model.CloseJob;
using DALTAVO.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DALTAVO.Pages.Delivery
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DeliverySerialSimEdit : ContentPage
    {
        private ReceiveJobItemViewModel _item;
        /// <summary>
        /// Null until a stock item is picked from the list page; saving then keeps the item's
        /// existing StockItemId.
        /// </summary>
        private Guid? _stockItemId;


        /// <summary>
        /// Defaults match the fallback branch of ModelName_PropertyChanged: 18 for the serial and
        /// 10 for the phone.
        /// </summary>
        private int maxSerialLength = 18;
        private int maxPhoneLength = 10;
        /// <summary>
        /// Copies the item's current values into the controls but changes the item only in
        /// btnSave_Clicked.
        /// </summary>
        public DeliverySerialSimEdit(ReceiveJobItemViewModel item)
        {
            InitializeComponent();
            this._item = item;
            // Subscribed before the initial text is assigned, so the limits follow the item's model
            // from the start.
            this.lblModelName.PropertyChanged += ModelName_PropertyChanged;
            this.lblModelName.Text = item.ModelName;
            this.lblPartNo.Text = item.PartNo;
            this.simSerial.Text = item.SerialNo;
            this.simNo.Text = item.PhoneNo;
        }

        private void ModelName_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only the label's Text property affects the limits; any other property change is
            // ignored.
            if (e.PropertyName.ToLower() != "text")
                return;
            string tmp= lblModelName.Text;
            if (string.IsNullOrEmpty(tmp))
                return;
            // Matching ignores case, and "ais" is tested first, so a name containing both words
            // gets the AIS limits. For example, "AIS SIM" gives 10 and 19, "NET SIM" gives 16 and
            // 16, and any other name gives 10 and 18.
            if (tmp.ToLower().Contains("ais"))
            {
                this.maxPhoneLength = 10;
                this.maxSerialLength = 19;
            }
            else if (tmp.ToLower().Contains("net"))
            {
                this.maxPhoneLength = 16;
                this.maxSerialLength = 16;
            }
            else
            {
                this.maxPhoneLength = 10;
                this.maxSerialLength = 18;
            }
            // Counters and save state are recomputed against the new limits using the current text.
            this.txtCntSimSerial.Text = $"[{this.simSerial.Text?.Length ?? 0}/{maxSerialLength}]";
            this.txtCntSimNo.Text = $"[{this.simNo.Text?.Length ?? 0}/{maxPhoneLength}]";
            if (this.CheckShowSave())
            {
                this.SetShowSave();
            }
            else
            {
                this.SetHideSave();
            }
        }

        /// <summary>
        /// Returns the popped page, or null when PopAsync throws, so callers never see the
        /// navigation exception.
        /// </summary>
        public async Task<Page> DoPopAsync()
        {
            try
            {
                return await base.Navigation.PopAsync();
            }
            catch
            {
                return null;
            }

        }

        private void modelName_Tapped(object sender, EventArgs e)
        {
            // A one-shot listener: it unsubscribes on the first message. Setting lblModelName.Text
            // then fires ModelName_PropertyChanged, which applies the new model's length limits.
            MessagingCenter.Subscribe<EquipmentModel>(this, "SelectStockItem", (EquipmentModel s) =>
            {
                MessagingCenter.Unsubscribe<EquipmentModel>(this, "SelectStockItem");
                this.lblModelName.Text = s.ModelName;
                this.lblPartNo.Text = s.PartNo;
                this._stockItemId = s.StockItemId;
            });
            string text = "SIM";
            DeliveryStockItemList page = new DeliveryStockItemList(text)
            {
                Title = ("รายการ " + text)
            };
            // Not awaited; the selection comes back later through the "SelectStockItem" message,
            // not through this call.
            base.Navigation.PushAsync(page);

        }

        private async void btnSave_Clicked(object sender, EventArgs e)
        {
            // The two literal texts are the label placeholders, so a page still showing them
            // counts as having no model chosen.
            if (string.IsNullOrEmpty(this.lblModelName.Text) 
                || string.IsNullOrEmpty(this.lblPartNo.Text)
                || this.lblModelName.Text== "แตะ เพื่อเลือก Model" 
                || this.lblPartNo.Text== "แตะ เพื่อเลือก PartNo") {
                await base.DisplayAlert("แจ้งเตือน", "กรุณาเลือก Model ก่อน", "ตกลง");
                return;
            }
            if (string.IsNullOrEmpty(this.simSerial.Text)) {
                await base.DisplayAlert("แจ้งเตือน", "กรุณาป้อนข้อมูล Serial Number", "ตกลง");
                return;
            }
            if (string.IsNullOrEmpty(this.simNo.Text ))
            {
                await base.DisplayAlert("แจ้งเตือน", "กรุณาป้อนข้อมูลหมายเลขซิม", "ตกลง");
                return;
            }
            this._item.ModelName = this.lblModelName.Text;
            this._item.PartNo = this.lblPartNo.Text;
            // Keeps the original stock id when the user never picked a new model.
            this._item.StockItemId = this._stockItemId ?? this._item.StockItemId;
            this._item.SerialNo = this.simSerial.Text;
            this._item.PhoneNo = this.simNo.Text;
            // Subscribers receive the same item instance that was just changed, and the page is
            // popped only after the send.
            MessagingCenter.Send(this._item, "EditSim");
            await this.DoPopAsync();
        }

        private async void btnCancel_Clicked(object sender, EventArgs e)
        {
            // Attached to the save button by SetHideSave while the lengths are incomplete, so
            // pressing it only warns.
            await base.DisplayAlert("แจ้งเตือน", "กรุณาป้อนข้อมูลซิมให้ครบทุกรายการ", "ตกลง");
        }

        private void simNo_Completed(object sender, EventArgs e)
        {
            string searchValue= this.simNo.Text;
            if (
                !string.IsNullOrEmpty(searchValue) 
                && !string.IsNullOrEmpty(this._item.PhoneNo)
                )
            {                
                // Confirms a partial entry against the stored number. The trimmed entry must be at
                // least 4 characters, and the untrimmed text must be a suffix of the stored value.
                // For example, with stored "0812345678", typing "5678" restores both the full
                // phone and the stored serial, which can then satisfy CheckShowSave.
                if (searchValue.Trim().Length >= 4
                    && this._item.PhoneNo.EndsWith(searchValue)
                    )
                {
                    this.simNo.Text = this._item.PhoneNo;
                    this.simSerial.Text = this._item.SerialNo;                   
                }
                else
                {
                    // The indicator shows the mismatch message and is disposed when the using
                    // block ends.
                    using (WorkingIndicator indicator = new WorkingIndicator())
                    {
                        indicator.Show("");
                        indicator.SetError("เบอร์มือถือ 4 ตัวท้ายที่ใส่ไม่ตรงกับฐานข้อมูล ให้ตรวจสอบอีกครั้ง หรือใส่เบอร์โทรให้ครบ 10 เพื่อยืนยันว่าได้รับเบอร์มือถือนี้ถูกต้องแล้ว***" +
                                           "\n\n***เมื่อใส่เบอร์โทรเต็มหลักจะต้องใส่ SN SIM เต็มหลักด้วย ระบบจึงเปิดปุ่มบันทึกให้ใช้งานได้",TextAlignment.Start);
                    }
                }
            }
        }

        private void simSerial_Completed(object sender, EventArgs e)
        {
            string searchValue = this.simSerial.Text;
            if (
                    !string.IsNullOrEmpty(searchValue)
                    && !string.IsNullOrEmpty(this._item.SerialNo)
                    )
            {
                // Same suffix check as simNo_Completed, but against the stored serial; a match
                // fills both fields from the item.
                if (searchValue.Trim().Length >= 4
                    && this._item.SerialNo.EndsWith(searchValue)
                    )
                {
                    this.simNo.Text = this._item.PhoneNo;
                    this.simSerial.Text = this._item.SerialNo;                  
                }
                else
                {
                    using (WorkingIndicator indicator = new WorkingIndicator())
                    {
                        indicator.Show("");
                        indicator.SetError("เลข SN SIM 4 ตัวท้ายไม่ตรงกับฐานข้อมูล ให้ตรวจสอบอีกครั้ง หรือใส่เลข SN เต็มหลัก (18-19 หลัก) เพื่อยันยันว่าได้รับ SIM SN นี้ถูกต้องแล้ว***" +
                                           "\n\n***เมื่อใส่ SN SIM เต็มหลักจะต้องใส่เบอร์โทรเต็มหลักด้วย ระบบจึงเปิดปุ่มบันทึกให้ใช้งานได้",TextAlignment.Start);
                    }
                }
            }
        }

        private void simNo_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName?.ToLower() != "text")
                return;
            // Updates the counter, for example "[7/10]", and re-evaluates the save state on every
            // text change.
            this.txtCntSimNo.Text = $"[{this.simNo.Text.Length}/{maxPhoneLength}]";
            if (this.CheckShowSave())
            {
                this.SetShowSave();
            }
            else
            {
                this.SetHideSave();
            }
        }

        private void simSerial_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName?.ToLower() != "text")
                return;
            this.txtCntSimSerial.Text = $"[{this.simSerial.Text.Length}/{maxSerialLength}]";
            if (this.CheckShowSave())
            {
                this.SetShowSave();
            }
            else
            {
                this.SetHideSave();
            }
        }

        private bool CheckShowSave()
        {
            // Requires exact lengths, not maximums: a 9-digit phone when the limit is 10 keeps
            // save disabled.
            return !string.IsNullOrEmpty(this.simNo.Text) && !string.IsNullOrEmpty(this.simSerial.Text) && (this.simNo.Text.Length == maxPhoneLength && this.simSerial.Text.Length == maxSerialLength);
        }

        private void SetShowSave()
        {
            // Both handlers are removed before one is added. Removing a handler that is not
            // attached does nothing, so repeated calls never stack duplicate subscriptions from
            // these methods.
            this.btnSave.Clicked -= this.btnCancel_Clicked;
            this.btnSave.Clicked -= this.btnSave_Clicked;
            this.btnSave.Clicked += this.btnSave_Clicked;
        }

        private void SetHideSave()
        {
            // The mirror of SetShowSave: afterwards a click runs only the warning alert, among the
            // handlers these two methods manage.
            this.btnSave.Clicked -= this.btnSave_Clicked;
            this.btnSave.Clicked -= this.btnCancel_Clicked;
            this.btnSave.Clicked += this.btnCancel_Clicked;
        }
    }
}
