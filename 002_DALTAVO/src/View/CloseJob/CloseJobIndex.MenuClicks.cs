/*
 * Handles the close-job page's menu events: six handlers take a photo picked or taken from a menu
 * item, and one handler takes merchant confirmation details. Each capture handler passes the media
 * to its matching Capture method, stores the returned status on that menu item's TaskStatus, then
 * calls OnAppearing to re-run the page's appearing logic. If no media arrived, the page shows an
 * alert and pops itself. The confirm handler saves the merchant confirmation and updates its menu
 * item only when the save returns a value.
 */
using DALTAVO.View.CloseJob.Control;
using DALTAVO.View.CloseJob.ProcessStep;
using DALTAVO.Services.Media;
using System;
using System.Xml.Serialization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Plugin.Share;
using System.Runtime.CompilerServices;
using DALTAVO.ViewModel;
using Acr.UserDialogs;

namespace DALTAVO.View.CloseJob
{
    public partial class CloseJobIndex : ContentPage
    {
        /// <summary>
        /// Each capture handler follows the same order: capture, store the status, then refresh.
        /// </summary>
        private async void menuCaptureWorksheet_OnClick(object sender, DALTAVO.Services.Media.MediaFileArgs e)
        {
            if (e.Media != null)
            {
                var result = await CaptureWorksheetPaper(e.Media);
                // The status is set before OnAppearing runs, so the appearing logic sees the new
                // value.
                menuCaptureWorksheet.TaskStatus = result;
                // OnAppearing is called directly here, not by navigation, so the page refreshes
                // without being shown again.
                OnAppearing();
            }
            else
            {
                // A null Media means the user picked or took no photo, so nothing is captured and
                // the page closes after the alert.
                await DisplayAlert("แจ้งเตือน", "ท่านยังไม่ได้เลือก/ถ่ายภาพ กรุณาลองอีกครั้ง", "Ok");
                await this.DoPopAsync();
            }
        }

        /// <summary>
        /// Same flow as the worksheet handler, using CaptureAlipay.
        /// </summary>
        private async void menuCaptureAlipay_OnClick(object sender, MediaFileArgs e)
        {
            if (e.Media != null)
            {
                var result = await CaptureAlipay(e.Media);
                menuCaptureAlipay.TaskStatus = result;
                OnAppearing();
            }
            else
            {
                await DisplayAlert("แจ้งเตือน", "ท่านยังไม่ได้เลือก/ถ่ายภาพ กรุณาลองอีกครั้ง", "Ok");
                await this.DoPopAsync();
            }
        }

        private async void menuCaptureWeChat_OnClick(object sender, MediaFileArgs e)
        {
            if (e.Media != null)
            {
                var result = await CaptureWeChat(e.Media);
                menuCaptureWeChat.TaskStatus = result;
                OnAppearing();
            }
            else
            {
                await DisplayAlert("แจ้งเตือน", "ท่านยังไม่ได้เลือก/ถ่ายภาพ กรุณาลองอีกครั้ง", "Ok");
                await this.DoPopAsync();
            }
        }


        /// <summary>
        /// Same flow, using CapturePOS; its result is stored on the POS menu item.
        /// </summary>
        private async void menuCapturePOS_OnClick(object sender, MediaFileArgs e)
        {
            if (e.Media != null)
            {
                var result = await CapturePOS(e.Media);
                menuCapturePOS.TaskStatus = result;
                OnAppearing();
            }
            else
            {
                await DisplayAlert("แจ้งเตือน", "ท่านยังไม่ได้เลือก/ถ่ายภาพ กรุณาลองอีกครั้ง", "Ok");
                await this.DoPopAsync();
            }
        }

        private async void menuCaptureEDC_OnClick(object sender, MediaFileArgs e)
        {
            if (e.Media != null)
            {
                var result = await CaptureEDC(e.Media);
                menuCaptureEDC.TaskStatus = result;
                OnAppearing();
            }
            else
            {
                await DisplayAlert("แจ้งเตือน", "ท่านยังไม่ได้เลือก/ถ่ายภาพ กรุณาลองอีกครั้ง", "Ok");
                await this.DoPopAsync();
            }
        }

        /// <summary>
        /// Same flow, using CaptureBluetoothPairing.
        /// </summary>
        private async void menuCaptureBluetoothPairing_OnClick(object sender, MediaFileArgs e)
        {
            if (e.Media != null)
            {
                var result = await CaptureBluetoothPairing(e.Media);
                menuCaptureBluetoothPairing.TaskStatus = result;
                OnAppearing();
            }
            else
            {
                await DisplayAlert("แจ้งเตือน", "ท่านยังไม่ได้เลือก/ถ่ายภาพ กรุณาลองอีกครั้ง", "Ok");
                await this.DoPopAsync();
            }
        }

        /// <summary>
        /// The event args carry the repeat-job reason id and the change detail entered on the
        /// confirm menu item.
        /// </summary>
        private async void menuConfirmInfo_OnClick(object sender, ConfirmInfoEventArgs e)
        {
            var result = await SaveConfirmMerchant(
                 e.RepeatJobInformationReasonId
                , e.ChangeDetail);
            // A null result leaves TaskStatus unchanged and skips the OnAppearing refresh.
            if (result.HasValue)
            {
                menuConfirmInfo.TaskStatus = result.Value;
                OnAppearing();
            }
        }


    }

}
