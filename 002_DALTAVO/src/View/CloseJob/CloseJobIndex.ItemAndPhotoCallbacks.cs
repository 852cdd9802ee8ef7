/*
 * Handlers for the close-job menu entries. The used-items and returned-items entries open a child
 * page and act on its OnSave result. The five photo entries receive a chosen or captured image,
 * save it through a matching Capture method, store the outcome in the menu item's TaskStatus and
 * re-run OnAppearing. A missing image instead shows an alert and pops the page.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using DALTAVO.CommonLibrary.Network;
using DALTAVO.View.CloseJob.ProcessStep;
using DALTAVO.Services;
using DALTAVO.Services.Media;
using DALTAVO.View.CloseJob.Control;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DALTAVO.View.CloseJob
{
    public partial class CloseJobIndex : ContentPage
    {
        /// <summary>
        /// บันทึกการใช้สิ้นค้า
        /// </summary>
        /// <param name="obj">Click!</param>
        private async void UseItem_Clicked(object obj)
        {
            ItemsUse itemsUse = new ItemsUse(_jobView.OutboundRequestId)
            {
                Title = menuUseItem.Text
            };
            // Runs each time the child page raises OnSave. On success it pops back first, so the
            // menu status and the reset below are applied after returning.
            itemsUse.OnSave += async delegate (object sender, SaveResultEventArgs<System.Collections.Generic.List<ViewModel.ReceiveJobItemViewModel>> e)
            {
                if (e.IsSuccess)
                {
                    // กลับหน้าหลัก
                    await DoPopAsync();
                }
                // Failure stores false, so the menu shows a failed step while the child page stays
                // open.
                menuUseItem.TaskStatus = e.IsSuccess;
                // ทำให้ปุ่ม reset สามารถใช้งานได้
                foreach (Xamarin.Forms.View menu in container.Children.ToList())
                {
                    // An exact type comparison, so views of a subclass of CloseJobMenuItemView are
                    // skipped. The children are iterated from a ToList copy, so the loop walks a
                    // snapshot of the list rather than the live collection while it awaits.
                    if (menu.GetType() == typeof(CloseJobMenuItemView))
                    {
                        // Cannot be null here, because the exact type was just checked.
                        CloseJobMenuItemView reset = menu as CloseJobMenuItemView;
                        // Matches on the step id rather than the reference. The loop does not
                        // break, so every view carrying the returned-items id is reset.
                        if (e.IsSuccess && reset.CloseJobProcessStepId == menuReturnItem.CloseJobProcessStepId)
                        {
                            // Null is distinct from the false set on a failed save and clears the
                            // step's status.
                            reset.TaskStatus = null;
                            // Runs only on a successful save result, so the returned-items record
                            // is kept when recording used items did not succeed.
                            await new Services.CloseJobService().ResetReturnItem(App.Token, _jobView.OutboundRequestId);
                        }
                    }
                }
            };
            // Results come back only through the OnSave handler above.
            await Navigation.PushAsync(itemsUse);
        }

        /// <summary>
        /// บันทึกการคืนสินค้า
        /// </summary>
        /// <param name="obj">Click!</param>
        private async void ReturnItem_Clicked(object obj)
        {
            ItemsReturn itemsReturn = new ItemsReturn(_jobView.OutboundRequestId)
            {
                Title = menuReturnItem.Text
            };
            // Same flow as recording used items, but with no reset of any other step.
            itemsReturn.OnSave += async delegate (object sender, SaveResultEventArgs<System.Collections.Generic.List<ViewModel.ReceiveJobItemViewModel>> e)
            {
                if (e.IsSuccess)
                {
                    // กลับหน้าหลัก
                    await DoPopAsync();
                }
                // Failure leaves the step marked false.
                menuReturnItem.TaskStatus = e.IsSuccess;
            };
            await Navigation.PushAsync(itemsReturn);
        }

        /// <summary>
        /// บันทึกการใบตรวจรับงาน
        /// </summary>
        /// <param name="e">Click!</param>
        private async void CaptureCheckList_Clicked(MediaFileArgs e)
        {
            // Null media means no image was chosen or taken.
            if (e.Media != null)
            {
                // The awaited save result becomes the menu item's status.
                menuCaptureCheckList.TaskStatus = await CaptureCheckListPaper(e.Media);
                // Called directly so the page's appearing logic refreshes after the save.
                OnAppearing();
            }
            else
            {
                // The alert is awaited, so the pop happens only after the user dismisses it.
                await DisplayAlert("แจ้งเตือน", "ท่านยังไม่ได้เลือก/ถ่ายภาพ กรุณาลองอีกครั้ง", "Ok");
                await DoPopAsync();
            }
        }

        /// <summary>
        /// บันทึกรูปภาพสลิปการชื้อสินค้า
        /// </summary>
        /// <param name="e">Click!</param>
        private async void CaptureSlip_Clicked(MediaFileArgs e)
        {
            if (e.Media != null)
            {
                // Same pattern as the checklist photo, applied to the slip image.
                menuCaptureSlip.TaskStatus = await CaptureSlip(e.Media);
                OnAppearing();
            }
            else
            {
                // Same alert-then-pop path as the other photo handlers.
                await DisplayAlert("แจ้งเตือน", "ท่านยังไม่ได้เลือก/ถ่ายภาพ กรุณาลองอีกครั้ง", "Ok");
                await DoPopAsync();
            }
        }

        /// <summary>
        /// บันทึกรูปภาพสถานที่ติดตั้ง
        /// </summary>
        /// <param name="e">Click!</param>
        private async void CaptureInstallationSite_Clicked(MediaFileArgs e)
        {
            if (e.Media != null)
            {
                // Saves the installation-site image and records the result on its menu item.
                menuCaptureInstallationSite.TaskStatus = await CaptureInstallationSite(e.Media);
                OnAppearing();
            }
            else
            {
                await DisplayAlert("แจ้งเตือน", "ท่านยังไม่ได้เลือก/ถ่ายภาพ กรุณาลองอีกครั้ง", "Ok");
                await DoPopAsync();
            }
        }

        /// <summary>
        /// บันทึกรูปภาพตราสัญลักษณ์ท้องถิ่น
        /// </summary>
        /// <param name="e">Click!</param>
        private async void CaptureMerchantLabel_Clicked(MediaFileArgs e)
        {
            if (e.Media != null)
            {
                // Saves the image through CaptureMerchantLabel and records the result on its menu
                // item.
                menuCaptureMerchantLabel.TaskStatus = await CaptureMerchantLabel(e.Media);
                OnAppearing();
            }
            else
            {
                await DisplayAlert("แจ้งเตือน", "ท่านยังไม่ได้เลือก/ถ่ายภาพ กรุณาลองอีกครั้ง", "Ok");
                await DoPopAsync();
            }
        }

        /// <summary>
        /// บันทึกรูปภาพบัตรประชาชน
        /// </summary>
        /// <param name="e">Click!</param>
        private async void CaptureIdCard_Clicked(MediaFileArgs e)
        {
            if (e.Media != null)
            {
                // Saves the ID card image and records the outcome, then refreshes through
                // OnAppearing.
                menuCaptureIdCard.TaskStatus = await CaptureIdCard(e.Media);
                OnAppearing();
            }
            else
            {
                // Missing image again leads to the alert and a pop back.
                await DisplayAlert("แจ้งเตือน", "ท่านยังไม่ได้เลือก/ถ่ายภาพ กรุณาลองอีกครั้ง", "Ok");
                await DoPopAsync();
            }
        }
    }
}
