/*
 * A two-button view where either button raises the single OnSave event, and subscribers tell the
 * user's choice apart only by the IsConfirm flag on the event arguments.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DALTAVO.View.CloseJob.Control
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ConfirmPaperWorksheet : ContentView
    {
        public event EventHandler<ComfirmationEventArgs> OnSave;

        protected virtual void EventSave(ComfirmationEventArgs e)
        {
            // With no subscriber attached, a click does nothing and throws no exception.
            OnSave?.Invoke(this, e);
        }


        public ConfirmPaperWorksheet()
        {
            InitializeComponent();
        }

        private void btnConfirm_Clicked(object sender, EventArgs e)
        {
            EventSave(new ComfirmationEventArgs(){ IsConfirm = true });
        }

        private void btnCancel_Clicked(object sender, EventArgs e)
        {
            EventSave(new ComfirmationEventArgs() { IsConfirm = false });
        }
    }


    public class ComfirmationEventArgs : EventArgs
    {
        /// <summary>
        /// Set to true by the confirm button and false by the cancel button.
        /// </summary>
        public bool IsConfirm { get; set; }

    }
}
