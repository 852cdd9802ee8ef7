/*
 * Collects a reason from the user: accepting copies the entry text into UnsatifyReason and raises
 * OnAccept, while cancelling sets it to an empty string and raises OnCancel.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DALTAVO.View.CloseJob.Control
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UserUnsatifyPage : ContentPage
    { 
        public string UnsatifyReason { set; get; }
        /// <summary>
        /// Empty delegates keep both events non-null, so raising them with no subscribers does
        /// nothing.
        /// </summary>
        public event EventHandler OnAccept = delegate { };
        public event EventHandler OnCancel = delegate { };

        public UserUnsatifyPage()
        {
            InitializeComponent();
        }

        private void btnAcp_Clicked(object sender, EventArgs e)
        {
            // The reason is set before the event is raised, so OnAccept handlers can read it.
            this.UnsatifyReason = txtChangeInfo.Text;
            OnAccept?.Invoke(sender, e);
        }

        private void btnCancel_Clicked(object sender, EventArgs e)
        {
            this.UnsatifyReason = "";
            OnCancel?.Invoke(sender, e);
        }
    }
}
