/*
 * Calling Save raises OnSave with new EventArgs, so whoever subscribes does the actual saving, and
 * nothing happens if nobody has subscribed. Subclasses can override the virtual EventSave to alter
 * how the event is raised.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DALTAVO.View.CloseJob.Control
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ConfirmMerchantEmailControl : ContentView
	{
        public event EventHandler OnSave;
        protected virtual void EventSave(EventArgs e)
        {
            OnSave?.Invoke(this, e);
        }
        public void Save()
        {
            this.EventSave(new EventArgs());
        }

        public ConfirmMerchantEmailControl ()
		{
			InitializeComponent ();
		}
	}
}
