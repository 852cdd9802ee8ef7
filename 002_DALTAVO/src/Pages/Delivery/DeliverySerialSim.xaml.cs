/*
 * This page records one SIM for a delivery job. Tapping the model label subscribes to a
 * "SelectStockItem" message and pushes a SIM stock-item list; the chosen item fills the model and
 * part labels. Changes to the model label's text set the required serial and phone lengths and
 * reset the length counters. Text changes in the serial and phone entries refresh those counters
 * and point the save button at either saving or a warning. Saving checks the inputs, builds a
 * ReceiveJobItemViewModel, sends it as a "NewSim" message and pops the page.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using DALTAVO.Model.CloseJob;
using DALTAVO.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DALTAVO.Pages.Delivery
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DeliverySerialSim : ContentPage
    {
        /// <summary>
        /// Set only by the SelectStockItem callback, and its StockItemId is copied into the saved
        /// item.
        /// </summary>
        EquipmentModel _stockItem { get; set; }
        /// <summary>
        /// Exact lengths needed before saving is allowed for models whose name lacks "net". These
        /// defaults match the fallback branch in ModelName_PropertyChanged.
        /// </summary>
        int maxSerialLength = 18;
        int maxPhoneLength = 10;

        public DeliverySerialSim()
        {
            InitializeComponent();
            // Any change to the model text, including the one from the selection callback,
            // recalculates the limits and counters.
            lblModelName.PropertyChanged += ModelName_PropertyChanged;
        }

        /// <summary>
        /// Any exception from PopAsync is swallowed and null is returned, so btnSave_Clicked still
        /// completes after the message has been sent.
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
            // The subscription is made before the list is pushed so its reply is caught. The
            // handler unsubscribes on its first message, so later SelectStockItem messages leave
            // this page alone.
            MessagingCenter.Subscribe<EquipmentModel>(this, "SelectStockItem", (s) => 
            {
                MessagingCenter.Unsubscribe<EquipmentModel>(this, "SelectStockItem");
                // Setting Text raises ModelName_PropertyChanged, which resets the limits and
                // counters for this model.
                lblModelName.Text = s.ModelName;
                lblPartNo.Text = s.PartNo;
                _stockItem = s;
            });
            var catName = "SIM";
            var ac = new DeliveryStockItemList(catName) { Title = "รายการ " + catName };
            Navigation.PushAsync(ac);
        }

        async void btnCancel_Clicked(object sender, EventArgs e)
        {
            // This handler is attached to btnSave while the entries fail CheckShowSave, so a tap
            // only shows a warning.
            await DisplayAlert("แจ้งเตือน", "กรุณาป้อนข้อมูลซิมให้ครบทุกรายการ", "ตกลง");
        }

        async void btnSave_Clicked(object sender, EventArgs e)
        {
            
        ReceiveJobItemViewModel m = new ReceiveJobItemViewModel();

        // The labels hold prompt text until an item is chosen, so a label counts as unselected
        // when it is empty or still shows the prompt.
        if (string.IsNullOrEmpty(lblModelName.Text) || string.IsNullOrEmpty(lblPartNo.Text) || lblModelName.Text == "แตะ เพื่อเลือก Model" || lblPartNo.Text == "แตะ เพื่อเลือก PartNo")
        {
            await DisplayAlert("แจ้งเตือน", "กรุณาเลือก Model ก่อน", "ตกลง");
            return;
        }

        if (string.IsNullOrEmpty(simSerial.Text))
        {
            await DisplayAlert("แจ้งเตือน", "กรุณาป้อนข้อมูล Serial Number", "ตกลง");
            return;
        }

        if (string.IsNullOrEmpty(simNo.Text))
        {
            await DisplayAlert("แจ้งเตือน", "กรุณาป้อนข้อมูลหมายเลขซิม", "ตกลง");
            return;
        }
            m.StockItemId = _stockItem.StockItemId;
            // Each save gets a new Guid, so saving twice produces two distinct items, each with
            // quantity 1.
            m.FTP3MelvonorId = Guid.NewGuid();
            m.ModelName = lblModelName.Text;
            m.SerialNo = simSerial.Text;
            m.PartNo = lblPartNo.Text;
            m.IsSerial = true;
            m.IsNewInsert = true;
            m.SerialNo = simSerial.Text;
            m.PhoneNo = simNo.Text;
            m.Qty = 1;
            m.QtyReceived = 1;
            m.StockItemCategoryName = "SIM";
            // The message is sent before the page is popped, so any "NewSim" subscriber gets the
            // item even if the pop fails.
            MessagingCenter.Send<ReceiveJobItemViewModel>(m, "NewSim");
            await DoPopAsync();
        }

        void ModelName_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // The match is case-insensitive. "ais" is tested first, so a name containing both
            // "ais" and "net" gets 10/19. Because the counter check below tests only "net", that
            // name still has its counters blanked.
            if (e.PropertyName.ToLower() == "text")
            {
                if (lblModelName.Text.Length > 0)
                {
                    if(lblModelName.Text.ToLower().Contains("ais"))
                    {
                        maxPhoneLength = 10;
                        maxSerialLength = 19;
                    }
                    else if (lblModelName.Text.ToLower().Contains("net"))
                    {
                        maxPhoneLength = 16;
                        maxSerialLength = 16;
                    }
                    else
                    {
                        maxPhoneLength = 10;
                        maxSerialLength = 18;
                    }
                    if(lblModelName.Text.ToLower().Contains("net"))
                    {
                        txtCntSimSerial.Text = "";
                        txtCntSimNo.Text = "";
                    }
                    else
                    {
                        txtCntSimSerial.Text = string.Format("[0/{0}]", maxSerialLength);
                        txtCntSimNo.Text = string.Format("[0/{0}]", maxPhoneLength);
                    }
                    
                    
                }
            }
        }

        void simNo_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName?.ToLower() == "text")
            {
                if (lblModelName.Text.ToLower().Contains("net"))
                {
                    // For "net" models the counter shows only the count, with no limit.
                    txtCntSimNo.Text = string.Format("[{0}]", simNo.Text.Length);
                }
                else
                {
                    txtCntSimNo.Text = string.Format("[{0}/{1}]", simNo.Text.Length, maxPhoneLength);
                }
                // The save target is recalculated on every text change.
                if (CheckShowSave())
                {
                    SetShowSave();
                }
                else
                {
                    SetHideSave();
                }
            }
        }

        void simSerial_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName?.ToLower() == "text")
            {
                if (lblModelName.Text.ToLower().Contains("net"))
                {
                    txtCntSimSerial.Text = string.Format("[{0}]", simSerial.Text.Length);
                }
                else
                {
                    txtCntSimSerial.Text = string.Format("[{0}/{1}]", simSerial.Text.Length, maxSerialLength);
                }
                if (CheckShowSave())
                {
                    SetShowSave();
                }
                else
                {
                    SetHideSave();
                }
            }
        }

        /// <summary>
        /// "net" models are always allowed to save. Other models need exact lengths: a 17-character
        /// serial against a limit of 18 returns false.
        /// </summary>
        bool CheckShowSave()
        {
            if (lblModelName.Text.ToLower().Contains("net"))
            {
                return true;
            }
            else
            {
                if (!string.IsNullOrEmpty(simNo.Text) && !string.IsNullOrEmpty(simSerial.Text))
                {
                    if (simNo.Text.Length == maxPhoneLength && simSerial.Text.Length == maxSerialLength)
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        void SetShowSave()
        {
            // Both handlers are removed before one is added, so exactly one stays attached.
            // Removing a handler that is not attached does nothing, so repeated calls never stack
            // handlers.
            btnSave.Clicked -= btnCancel_Clicked;
            btnSave.Clicked -= btnSave_Clicked;
            btnSave.Clicked += btnSave_Clicked;
        }

        void SetHideSave()
        {
            // This mirrors SetShowSave, leaving only the warning handler attached.
            btnSave.Clicked -= btnSave_Clicked;
            btnSave.Clicked -= btnCancel_Clicked;
            btnSave.Clicked += btnCancel_Clicked;
        }
    }
}
