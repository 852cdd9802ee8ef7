/*
 * Wires each close-job menu entry on this page to its handler, all inside the constructor. Seven
 * entries open a sub-page or capture control and wait for its OnSave event. They then send the
 * result through a fresh CloseJobService while a WorkingIndicator shows a busy message; the
 * voice-of-customer entry sends straight from the tap without a sub-page. A reply with Code 200
 * sets the item's TaskStatus to true; any other code, or an exception unwrapped to its innermost
 * cause, is shown on the indicator and leaves the item unmarked. The handlers read the shared
 * _jobView field only when they run, so it must hold the current job before any menu is tapped.
 */
using DALTAVO.Helper;
using DALTAVO.Helper.UI;
using DALTAVO.Services;
using DALTAVO.View.CloseJob.Control;
using DALTAVO.View.CloseJob.ProcessStep;
using DALTAVO.Services.Media;
using DALTAVO.ViewModel;
using DALTAVO.ViewModel.CloseJob;
using System;
using System.IO;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace DALTAVO.View.CloseJob
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class CloseJobIndex : ContentPage
	{
        /// <summary>
        /// Every subscription here is made once per page instance, so each menu item gets exactly
        /// one handler; the lambdas capture this, which lets them see later changes to _jobView.
        /// </summary>
        public CloseJobIndex()
        {
            // Must run before any subscription below, because the named menu elements such as
            // menuMerchantSignature are created by the XAML load and would be null before it.
            InitializeComponent();

            // Pushes an empty placeholder page that only carries the customer-signature menu's
            // text as its title; nothing is saved and no TaskStatus changes.
            PageCloseJobMenu.OnClickMenu += async(sender,arg)=> 
            {

                await Navigation.PushAsync(new Page { Title = menuCustomerSignature.Text });
            };

            menuMerchantSignature.OnClicked += async (sender, arg) =>
            {
                // A new page and a new OnSave subscription are made on every tap, so handlers do
                // not pile up when the user opens this entry repeatedly.
                var page = new MerchantSignPage(_jobView);
                page.Title = menuCustomerSignature.Text;
                page.OnSave += async (s, e) =>
                {
                    // One service instance per save, disposed when the outer using ends, after the
                    // indicator has been disposed by the inner using.
                    using (var service = new CloseJobService())
                    {
                        using (var indicator = new WorkingIndicator())
                        {
                            // The indicator stays up until SetError is called or the using block
                            // disposes it when the handler finishes.
                            indicator.Show("กำลังบันทึกข้อมูล โปรดรอ");
                            try
                            {
                                // Only the session token and the job's OutboundRequestId are sent
                                // in this call; the OnSave event arguments are not passed to the
                                // service.
                                var data = await service.AddMerchantSignature(App.Token, _jobView.OutboundRequestId);

                                // Any code other than 200 keeps the menu unmarked and shows the
                                // server's message, so the user can reopen the entry and save
                                // again.
                                if (data.Code != 200)
                                {
                                    indicator.SetError(data.Message, Helper.UI.IndicatorMessageAlignment.Center);
                                }
                                else
                                {
                                    // TaskStatus is set only on success, making the item's done
                                    // state reflect a confirmed server write.
                                    menuMerchantSignature.TaskStatus = true;
                                }
                            }
                            catch (Exception ex)
                            {
                                var error = ex;
                                // Walks InnerException to the deepest one so the user sees the
                                // root cause; for example an AggregateException wrapping an
                                // IOException displays the IOException's message.
                                while (error.InnerException != null)
                                    error = error.InnerException;

                                indicator.SetError(error.Message, Helper.UI.IndicatorMessageAlignment.Center);
                                return;
                            }
                        }
                    }
                };

                await Navigation.PushAsync(page);
            };



            menuCaptureEDC.OnClicked += async (sender, arg) =>
            {
                // Fresh capture control per tap; its OnSave arguments carry the captured media
                // whose Path is used for upload and cleanup.
                var capture = new CaptureEDCControl();
                capture.OnSave += async (s,e) => 
                {
                    using (var service = new CloseJobService())
                    {
                        using (var indicator = new WorkingIndicator())
                        {
                            indicator.Show("กำลังบันทึกข้อมูล โปรดรอ");
                            try
                            {
                                // Upload is keyed by branch code and request id from _jobView plus
                                // the EDC_SERIAL_NO media type, which is what distinguishes this
                                // upload from the other capture entries.
                                var data = await service.CreateMediaFile(_jobView.BranchCode, _jobView.OutboundRequestId, MEDIA_TYPE_DETAIL.EDC_SERIAL_NO, e.Media);

                                if (data.Code != 200)
                                {
                                    indicator.SetError(data.Message, Helper.UI.IndicatorMessageAlignment.Center);
                                }
                                else
                                {
                                    menuCaptureEDC.TaskStatus = true;


                                }
                            }
                            catch(Exception ex)
                            {
                                var error = ex;
                                while (error.InnerException != null)
                                    error = error.InnerException;

                                indicator.SetError(error.Message, Helper.UI.IndicatorMessageAlignment.Center);
                            }
                            finally
                            {
                                // Runs after success, a non-200 reply or an exception, so the
                                // local capture is always removed and a retry needs a new capture;
                                // File.Delete does not throw when the file is already gone but
                                // does throw on a null path.
                                System.IO.File.Delete(e.Media.Path);
                            }
                        }
                    }

                };
                // The capture control is hosted inside a generic CloseJobMenuView whose title
                // mirrors the menu item's text.
                var controlView = new CloseJobMenuView();
                controlView.Title = menuCaptureEDC.Text;

                controlView.Content = capture;
                // This toolbar button is the only place in this file that calls capture.Save();
                // the OnSave handler is attached above before the page is shown.
                var control = new ToolbarItem() { Text = "บันทึก" };
                control.Clicked += (s,e)=> 
                {
                    capture.Save();
                };
                controlView.ToolbarItems.Add(control);
                // The wrapper page is pushed on the navigation stack and is not popped here after
                // saving.
                await Navigation.PushAsync(controlView);
            };

            menuCaptureBluetoothPairing.OnClicked += async (sender, arg) =>
            {
                // Same capture, upload and delete sequence as the EDC entry, differing only in
                // control type and media type.
                var capture = new CaptureBluetoothPairingControl();
                capture.OnSave += async (s, e) =>
                {
                    using (var service = new CloseJobService())
                    {
                        using (var indicator = new WorkingIndicator())
                        {
                            indicator.Show("กำลังบันทึกข้อมูล โปรดรอ");
                            try
                            {
                                // Tagged as PAIRING so the server files it apart from the
                                // serial-number and sticker photos of the same job.
                                var data = await service.CreateMediaFile(_jobView.BranchCode, _jobView.OutboundRequestId, MEDIA_TYPE_DETAIL.PAIRING, e.Media);

                                if (data.Code != 200)
                                {
                                    indicator.SetError(data.Message, Helper.UI.IndicatorMessageAlignment.Center);
                                }
                                else
                                {
                                    menuCaptureBluetoothPairing.TaskStatus = true;


                                }
                            }
                            catch (Exception ex)
                            {
                                var error = ex;
                                while (error.InnerException != null)
                                    error = error.InnerException;

                                indicator.SetError(error.Message, Helper.UI.IndicatorMessageAlignment.Center);
                            }
                            finally
                            {
                                // Deletes the captured file whatever the upload outcome, as in the
                                // EDC handler.
                                File.Delete(e.Media.Path);
                            }
                        }
                    }

                };
                var controlView = new CloseJobMenuView();
                controlView.Title = menuCaptureBluetoothPairing.Text;

                controlView.Content = capture;
                var control = new ToolbarItem() { Text = "บันทึก" };
                control.Clicked += (s, e) =>
                {
                    capture.Save();
                };
                controlView.ToolbarItems.Add(control);
                await Navigation.PushAsync(controlView);
            };

            menuCapturePOS.OnClicked += async (sender, arg) =>
            {
                // Third capture entry; only the control and POS_SERIAL_NO media type differ from
                // the EDC flow.
                var capture = new CapturePOSControl();
                capture.OnSave += async (s, e) =>
                {
                    using (var service = new CloseJobService())
                    {
                        using (var indicator = new WorkingIndicator())
                        {
                            indicator.Show("กำลังบันทึกข้อมูล โปรดรอ");
                            try
                            {
                                // Same branch code and request id as the other uploads;
                                // POS_SERIAL_NO selects the media category.
                                var data = await service.CreateMediaFile(_jobView.BranchCode, _jobView.OutboundRequestId, MEDIA_TYPE_DETAIL.POS_SERIAL_NO, e.Media);

                                if (data.Code != 200)
                                {
                                    indicator.SetError(data.Message, Helper.UI.IndicatorMessageAlignment.Center);
                                }
                                else
                                {
                                    menuCapturePOS.TaskStatus = true;


                                }
                            }
                            catch (Exception ex)
                            {
                                var error = ex;
                                while (error.InnerException != null)
                                    error = error.InnerException;

                                indicator.SetError(error.Message, Helper.UI.IndicatorMessageAlignment.Center);
                            }
                            finally
                            {
                                // Local file removed on every outcome, matching the other capture
                                // handlers.
                                File.Delete(e.Media.Path);
                            }
                        }
                    }

                };
                var controlView = new CloseJobMenuView();
                controlView.Title = menuCapturePOS.Text;

                controlView.Content = capture;
                var control = new ToolbarItem() { Text = "บันทึก" };
                control.Clicked += (s, e) =>
                {
                    capture.Save();
                };
                controlView.ToolbarItems.Add(control);
                await Navigation.PushAsync(controlView);
            };

            menuCaptureWeChat.OnClicked += async (sender, arg) =>
            {
                // Sticker-photo entry following the shared capture pattern.
                var capture = new CaptureWeChatStickerControl();
                capture.OnSave += async (s,e) =>
                {
                    using (var service = new CloseJobService())
                    {
                        using (var indicator = new WorkingIndicator())
                        {
                            indicator.Show("กำลังบันทึกข้อมูล โปรดรอ");
                            try
                            {
                                // WECHATPAY media type tags this upload as the sticker photo for
                                // that payment method.
                                var data = await service.CreateMediaFile(_jobView.BranchCode, _jobView.OutboundRequestId, MEDIA_TYPE_DETAIL.WECHATPAY,  e.Media);

                                if (data.Code != 200)
                                {
                                    indicator.SetError(data.Message, Helper.UI.IndicatorMessageAlignment.Center);
                                }
                                else
                                {
                                    menuCaptureWeChat.TaskStatus = true;


                                }
                            }
                            catch (Exception ex)
                            {
                                var error = ex;
                                while (error.InnerException != null)
                                    error = error.InnerException;

                                indicator.SetError(error.Message, Helper.UI.IndicatorMessageAlignment.Center);
                            }
                            finally
                            {
                                // Cleanup of the captured file, run even when the upload throws.
                                File.Delete(e.Media.Path);
                            }
                        }
                    }

                };
                var controlView = new CloseJobMenuView();
                controlView.Title = menuCaptureWeChat.Text;

                controlView.Content = capture;
                var control = new ToolbarItem() { Text = "บันทึก" };
                control.Clicked += (s, e) =>
                {
                    capture.Save();
                };
                controlView.ToolbarItems.Add(control);
                await Navigation.PushAsync(controlView);
            };



            menuCaptureAlipay.OnClicked += async (sender, arg) =>
            {
                // Second sticker-photo entry, identical in flow to the WeChat one.
                var capture = new CaptureAlipayStickerControl();
                capture.OnSave += async (s, e) =>
                {
                    using (var service = new CloseJobService())
                    {
                        using (var indicator = new WorkingIndicator())
                        {
                            indicator.Show("กำลังบันทึกข้อมูล โปรดรอ");
                            try
                            {
                                // ALIPAY media type is the only difference from the WeChat upload
                                // call.
                                var data = await service.CreateMediaFile(_jobView.BranchCode, _jobView.OutboundRequestId, MEDIA_TYPE_DETAIL.ALIPAY, e.Media);


                                if (data.Code != 200)
                                {
                                    indicator.SetError(data.Message, Helper.UI.IndicatorMessageAlignment.Center);
                                }
                                else
                                {
                                    menuCaptureAlipay.TaskStatus = true;
                                }
                            }
                            catch(Exception ex)
                            {
                                var error = ex;
                                while (error.InnerException != null)
                                    error = error.InnerException;

                                indicator.SetError(error.Message, Helper.UI.IndicatorMessageAlignment.Center);
                            }
                            finally
                            {
                                // Removes the captured file regardless of whether the server
                                // accepted it.
                                File.Delete(e.Media.Path);
                            }
                        }
                    }

                };
                var controlView = new CloseJobMenuView();
                controlView.Title = menuCaptureAlipay.Text;

                controlView.Content = capture;
                var control = new ToolbarItem() { Text = "บันทึก" };
                control.Clicked += (s, e) =>
                {
                    capture.Save();
                };
                controlView.ToolbarItems.Add(control);
                await Navigation.PushAsync(controlView);
            };


            menuVoc.OnClicked += async (s, e) =>
            {
                // The rating is fixed at 5 and no page asks the user for a value, so every
                // submission from this entry sends the same score.
                int rating = 5;
                // The sender is the tapped menu item, and its TaskStatus is the one set on success
                // instead of referencing menuVoc by name.
                var step = s as CloseJobMenuItemView;


                using (var service = new CloseJobService())
                {

                   

                    using (var indicator = new WorkingIndicator())
                    {
                        indicator.Show("กำลังบันทึกข้อมูล โปรดรอ");
                        try
                        {
                            // Sent immediately on tap, with the session token, the job's request
                            // id and the fixed rating.
                            var data = await service.CreateVoc(App.Token, _jobView.OutboundRequestId, rating);


                            if (data.Code != 200)
                            {
                                indicator.SetError(data.Message, Helper.UI.IndicatorMessageAlignment.Center);
                                return;
                            }
                            else
                            {
                                step.TaskStatus = true;
                            }

                                
                          
                        }
                        catch (Exception ex)
                        {
                            var error = ex;
                            while (error.InnerException != null)
                                error = error.InnerException;

                            indicator.SetError(error.Message, Helper.UI.IndicatorMessageAlignment.Center);
                            return;
                        }
                    }
                }
            };

            menuOdometer.OnClicked += async (s, e) =>
            {
                // The odometer page receives the whole job view, and its OnSave supplies the data
                // argument forwarded to the service.
                var page = new OdometerPage(_jobView);
                page.Title = menuOdometer.Text;
                page.OnSave += async (sender, data) =>
                 {
                     using (var service = new CloseJobService())
                     {
                         using (var indicator = new WorkingIndicator())
                         {
                             indicator.Show("กำลังบันทึกข้อมูล โปรดรอ");
                             try
                             {
                                 // Unlike the signature and voice-of-customer calls, no token is
                                 // passed here; only the request id and the page's data go to
                                 // UpdateOdoMeter.
                                 var result = await service.UpdateOdoMeter(_jobView.OutboundRequestId, data);

                                 if (result.Code != 200)
                                 {
                                     indicator.SetError(result.Message, IndicatorMessageAlignment.Center);
                                 }
                                 else
                                 {
                                     menuOdometer.TaskStatus = true;
                                 }
                             }
                             catch (Exception ex)
                             {
                                 var error = ex;
                                 while (error.InnerException != null)
                                     error = error.InnerException;

                                 indicator.SetError(error.Message, Helper.UI.IndicatorMessageAlignment.Center);
                                 return;
                             }
                         }
                     }
                 };
                await Navigation.PushAsync(page);
            };

            menuPaperSignatureJobDone.OnClicked += async (sender, arg) =>
            {
                // Paper-worksheet confirmation has no toolbar button, so the control itself must
                // raise OnSave for the item to be marked.
                var control = new ConfirmPaperWorksheet();
                control.OnSave += async (s, e) =>
                {
                    // Marked done locally only; no service call or indicator is involved in this
                    // entry.
                    menuPaperSignatureJobDone.TaskStatus = true;
                };
                var controlView = new CloseJobMenuView();
                // Title is taken from the tapped item through the sender cast instead of the named
                // field.
                controlView.Title = (sender as CloseJobMenuItemView).Text;
                controlView.Content = control;

                await Navigation.PushAsync(controlView);
            };

            menuEmailConfirmJobDone.OnClicked += async (sender, arg) =>
            {
                // Email confirmation is stored nowhere in this handler; saving only flips the
                // menu's TaskStatus.
                var control = new ConfirmMerchantEmailControl();
                control.OnSave += async (s, e) =>
                {
                    menuEmailConfirmJobDone.TaskStatus = true;
                };
                var controlView = new CloseJobMenuView();
                controlView.Title = (sender as CloseJobMenuItemView).Text;
                controlView.Content = control;

                // The toolbar button triggers control.Save(), which is expected to raise OnSave
                // and mark the step.
                var control2 = new ToolbarItem() { Text = "บันทึก" };
                control2.Clicked += (s, e) =>
                {
                    control.Save();
                };
                controlView.ToolbarItems.Add(control2);
                await Navigation.PushAsync(controlView);
            };

            menuEmailConfirmIS.OnClicked += async (sender, arg) =>
            {
                // Installation-site confirmation follows the same local-only pattern as the email
                // confirmation above.
                var control = new ConfirmInstallationSiteControl();
                control.OnSave += async (s, e) =>
                {
                    menuEmailConfirmIS.TaskStatus = true;
                };
                var controlView = new CloseJobMenuView();
                controlView.Title = (sender as CloseJobMenuItemView).Text;
                controlView.Content = control;

                var control2 = new ToolbarItem() { Text = "บันทึก" };
                control2.Clicked += (s, e) =>
                {
                    control.Save();
                };
                controlView.ToolbarItems.Add(control2);
                await Navigation.PushAsync(controlView);
            };

            menuRecievedInfo.OnClicked += async (sender, arg) =>
            {
                // ConfirmInfoControl is itself a page: it takes the job view, receives the title
                // and toolbar item directly, and is pushed without a CloseJobMenuView wrapper.
                var control = new ConfirmInfoControl(_jobView);
                control.Title = (sender as CloseJobMenuItemView).Text;
                control.OnSave += async (s, e) =>
                {
                    menuRecievedInfo.TaskStatus = true;
                };

                var control2 = new ToolbarItem() { Text = "บันทึก" };
                control2.Clicked += (s, e) =>
                {
                    control.Save();
                };
                // The save button goes on the control's own toolbar because there is no wrapper
                // page to hold it.
                control.ToolbarItems.Add(control2);
                await Navigation.PushAsync(control);
            };


        }
	}
}
