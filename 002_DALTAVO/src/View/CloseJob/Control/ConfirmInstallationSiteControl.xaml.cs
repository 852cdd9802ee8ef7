/*
 * A view whose Save method raises OnSave with new EventArgs, leaving the real saving to its
 * subscribers. With no subscriber attached, the call does nothing. EventSave is virtual, so
 * subclasses can change how the event is raised.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DALTAVO.View.CloseJob.Control
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ConfirmInstallationSiteControl : ContentView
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

        public ConfirmInstallationSiteControl ()
		{
			InitializeComponent ();
		}
	}
}
