/*
 * Lets the user cancel an outbound call request by entering a remark. The request id given to the
 * constructor is sent with the remark through CloseJobService when OK is pressed. On success the
 * page raises OnCancelSuccess and then removes itself from the navigation stack. On a failed
 * request, a false result or an empty remark, it shows the error in the working indicator and
 * stays open.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using DALTAVO.CommonLibrary.Network;
using DALTAVO.Helper.UI;
using DALTAVO.Model;
using DALTAVO.Services;

namespace DALTAVO.View.Job
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CancelCallView : ContentPage
    {
        private Guid _outboundRequestId;
        /// <summary>
        /// Starts with an empty handler, so the event is never null even with no subscribers.
        /// </summary>
        public event EventHandler<EventArgs> OnCancelSuccess = (e, g) => { };
        protected virtual void CancelSuccessEvent(EventArgs e)
        {
            OnCancelSuccess?.Invoke(this, e);
        }

        public CancelCallView(Guid outboundRequestId)
        {
            _outboundRequestId = outboundRequestId;

            InitializeComponent();
        }

        private async void OK_Handler(object sender, EventArgs e)
        {
            using (var indicator = new WorkingIndicator())
            {
                indicator.Show("กำลังยกเลิกการโทร");
                // The check runs after the indicator is shown, so an empty or null remark shows
                // its error there and returns before any service call.
                if (string.IsNullOrEmpty(txtCancelRemark.Text))
                {
                    indicator.SetError("โปรดระบุเหตุผลการยกเลิก", TextAlignment.Center);
                    return;
                }
                CloseJobService closeJobService = new CloseJobService();
                var resultService = await closeJobService.WriteCancelCall<MobileResultModel>(App.Token, _outboundRequestId, txtCancelRemark.Text);
                // There are two failure levels: an HTTP failure shows resultService.Message, while
                // a successful response whose parsed Result is false shows the server's own
                // message.
                if (resultService.IsSuccessStatusCode)
                {
                    var result = await resultService.Parse<MobileResultModel>();
                    if (result.Result)
                    {
                        indicator.SetMessage(result.Message);
                        // Raised before PopAsync, so subscribers run while this page is still on
                        // the stack.
                        CancelSuccessEvent(e);
                        await this.Navigation.PopAsync();
                    }
                    else
                    {
                        indicator.SetError(result.Message, TextAlignment.Center);
                    }
                }
                else
                {
                    indicator.SetError(resultService.Message, TextAlignment.Center);
                }
            }
        }
        private async void Cancel_Handler(object sender, EventArgs e)
        {
            await this.Navigation.PopAsync();
        }
    }
}
