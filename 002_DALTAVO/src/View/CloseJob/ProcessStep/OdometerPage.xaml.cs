/*
 * Collects a start and end odometer reading and passes them to subscribers through OnSave, or
 * raises OnCancel from the cancel button. The constructor pre-fills either entry from a positive
 * argument. Save parses both entries, rejects an end reading below the start, asks for
 * confirmation when both readings are zero, and shows an alert when parsing fails.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DALTAVO.View.CloseJob.ProcessStep
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OdometerPage : ContentPage
    {
        /// <summary>
        /// Both events start with an empty delegate, so raising them with no subscriber does
        /// nothing.
        /// </summary>
        public event EventHandler<OdometerEventArgs> OnSave = delegate { };
        public event EventHandler OnCancel = delegate { };

        public OdometerPage(int? start = default(int?), int? end = default(int?))
        {
            InitializeComponent();

            txtAfter.Keyboard = Keyboard.Numeric;
            txtBefore.Keyboard = Keyboard.Numeric;

            // A null or non-positive reading leaves its entry unfilled; for example, start 0 shows
            // nothing and start 1500 shows 1500.
            if (start.HasValue && start.Value > 0)
            {
                txtBefore.Text = start.ToString();
            }

            if (end.HasValue && end.Value > 0)
            {
                txtAfter.Text = end.ToString();
            }
        }

        public async void Save()
        {
            try
            {
                // Convert.ToInt32 turns null text into 0 and throws on non-numeric or out-of-range
                // text, which goes to the catch alert without raising OnSave.
                var dialogArgs = new OdometerEventArgs
                {
                    Before = Convert.ToInt32(txtBefore.Text),
                    After = Convert.ToInt32(txtAfter.Text)
                };

                // Both values are always set at this point, so only their order matters: before
                // 1200 and after 1100 shows an alert and nothing is saved.
                if(dialogArgs.After < dialogArgs.Before && dialogArgs.After != null && dialogArgs.Before != null)
                {
                    await DisplayAlert("แจ้งเตือน", "เลขไมล์สุดท้ายน้อยกว่าเลขไมล์เริ่มต้น", "ตกลง");
                }
                else
                {
                    // When both readings are zero, as with null entries, OnSave fires only after
                    // the user confirms, and declining discards the readings.
                    if(dialogArgs.After == 0 && dialogArgs.Before == 0)
                    {
                        bool isOk = await DisplayAlert("แจ้งเตือน", "ต้องการบันทึกโดยไม่ระบุเลขไมล์", "ตกลง", "ยกเลิก");
                        if (isOk)
                        {
                            OnSave?.Invoke(this, dialogArgs);
                        }
                    }
                    else
                    {
                        OnSave?.Invoke(this, dialogArgs);
                    }
                }
            }
            catch
            {
                await DisplayAlert("แจ้งเตือน", "โปรดกรอกข้อมูลให้ถูกต้อง", "ตกลง");
            }
        }

        private void BtnSave_Clicked(object sender, EventArgs e)
        {
        }

        private void BtnCancel_Clicked(object sender, EventArgs e)
        {
            OnCancel?.Invoke(this, e);
        }
    }

    public class OdometerEventArgs : EventArgs
    {
        public int? Before { get; set; }
        public int? After { get; set; }

        public OdometerEventArgs() : base() { }
    }
}
