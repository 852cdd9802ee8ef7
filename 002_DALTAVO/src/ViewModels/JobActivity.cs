/*
 * Routes job-card menu choices to page navigation and job-service calls, each returned as a
 * Task<bool> that tells whether the action went through. Go picks a handler by matching the menu
 * label against the constants. Most handlers resolve false when the parameter is not a JobCard.
 * Results pass through a TaskCompletionSource that is set from a page or view-model event, or from
 * a WorkingIndicator's OnHide. Because of this, the caller's await lasts until the user finishes
 * with the page or the indicator hides, not just until a request returns. Terminal-ID confirmation
 * pages are pushed modally and other pages are pushed on the normal navigation stack of
 * Application.Current.MainPage.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using DALTAVO.Helper.UI;
using DALTAVO.Model.CloseJob;
using DALTAVO.Model.Location;
using DALTAVO.Models;
using DALTAVO.ModernViews;
using DALTAVO.Services;
using DALTAVO.View.CloseJob;
using DALTAVO.ViewModel.CloseJob;
using DALTAVO.ViewModels.CloseJob;
using Xamarin.Forms;


namespace DALTAVO.ViewModels
{
   /// <summary>
   /// Every member is static, and each call builds its own completion source, service and
   /// indicator. Concurrent calls therefore share only the app's navigation stacks.
   /// </summary>
   public class JobActivity
    {
        /// <summary>
        /// These values are both the menu text and the keys Go switches on. A caller must pass
        /// exactly the same string, and editing a value here changes which entry Go recognises.
        /// </summary>
        public const string VIEW_DETAIL = "แสดงรายละเอียด";
        public const string PREVIEW_WORKSHEET = "แสดงลิงค์ข้อมูล Worksheet";
        public const string CONTACT_MERCHANT = "ติดต่อร้านค้า";
        public const string CHECK_IN = "บันทึกเวลาเริ่มงาน";
        public const string CLOSE_JOB = "กรอกข้อมูลปิดงาน";
        public const string CHECK_OUT = "บันทึกเวลาเสร็จงาน";
        public const string CANCEL_CONTACT_MERCHANT = "ยกเลิกการติดต่อร้านค้า";
        public const string CANCEL_CHECK_IN = "ยกเลิกบันทึกเวลาเริ่มงาน";
        public const string CANCEL_CHECK_OUT = "ยกเลิกบันทึกเวลาเสร็จงาน";
        /// <summary>
        /// T is only limited to reference types, so each handler does its own JobCard test. A label
        /// that matches no constant goes to NotImplemented, which resolves false.
        /// </summary>
        public static  async Task<bool> Go<T>(string menuName,T parameter) where T : class 
        {
            switch (menuName)
            {
                case VIEW_DETAIL:
                    return await ViewDetail(parameter);
                case PREVIEW_WORKSHEET:
                    return await PreviewWorksheet(parameter);
                case CONTACT_MERCHANT:
                    return await ContactMerchant(parameter);
                case CANCEL_CONTACT_MERCHANT:
                    return await CancelContactMerchant(parameter);
                case CHECK_IN:
                    return await CheckIn(parameter);
                case CANCEL_CHECK_IN:
                    return await CancelCheckIn(parameter);
                case CHECK_OUT:
                    return await CheckOut(parameter);
                case CANCEL_CHECK_OUT:
                    return await CancelCheckOut(parameter);
                case CLOSE_JOB:
                    return await CloseJob(parameter);
                default:
                    return await NotImplemented(menuName);
                    
            }
        }

        /// <summary>
        /// Shows the menu name with a message as an error on the indicator. The task resolves false
        /// only when the indicator raises OnHide, and nothing else completes it.
        /// </summary>
        public static async Task<bool> NotImplemented(string menu) 
        {
            var tcs = new TaskCompletionSource<bool>();
            using (var indicator = new WorkingIndicator())
            {
                indicator.Show("");
                indicator.SetError($"{menu}อยู่ระหว่างการพัฒนา", TextAlignment.Center);
                indicator.OnHide += (se, ev) => tcs.SetResult(false);
            }
            return await tcs.Task;
        }

        /// <summary>
        /// Resolves true as soon as the detail page has been pushed, without waiting for the user
        /// to leave it. It also resolves true for a non-JobCard parameter, in which case nothing is
        /// shown.
        /// </summary>
        public static async Task<bool> ViewDetail<T>(T param)
        {
           
            var tcs = new TaskCompletionSource<bool>();
            if (param is JobCard)
            {
                var job = param as JobCard;
                await Application.Current.MainPage.Navigation.PushAsync(new ModernViews.JobDetailPage(job));
            }
            tcs.SetResult(true);
            
            return await tcs.Task;
        }

        /// <summary>
        /// Completes only when ContactMerchantPage raises OnSaveChange, and the event's bool
        /// becomes the result.
        /// </summary>
        public static async Task<bool> ContactMerchant<T>(T param)
        {

            var tcs = new TaskCompletionSource<bool>();
            if (param is JobCard)
            {
                var view = new ContactMerchantPage(param as JobCard);
                view.OnSaveChange += async (s, e) =>
                {
                    // The page is popped first, so it is already off the stack when code awaiting
                    // the result resumes.
                    await Application.Current.MainPage.Navigation.PopAsync();
                    tcs.SetResult(e);
                };
                await Application.Current.MainPage.Navigation.PushAsync(view);
                
            }
            else
            {
                tcs.SetResult(false);
                
            }
           return await tcs.Task;
        }

        /// <summary>
        /// Asks for a reason on CancelCallReasonPage. When RemarkViewModel raises OnSuccess, a
        /// non-empty reason is sent with the job's OutboundRequestId to
        /// JobService.CancelContactMerchant.
        /// </summary>
        public static async Task<bool> CancelContactMerchant<T>(T param)
        {

            var tcs = new TaskCompletionSource<bool>();
            if (param is JobCard)
            {
                var job = param as JobCard;
                var vm = new RemarkViewModel();
                vm.OnSuccess += async (s, e) =>
                {
                    // Pops only while the reason page is still on top, so no other page is
                    // removed. If another page is on top, the result is false.
                    if (Application.Current.MainPage.Navigation.NavigationStack.Last().GetType() ==
                        typeof(CancelCallReasonPage))
                    {
                        await Application.Current.MainPage.Navigation.PopAsync();
                        // A null or empty reason skips the service call and resolves false.
                        if (!string.IsNullOrEmpty(e))
                        {
                            using (var indicator = new WorkingIndicator())
                            {
                                indicator.Show("กำลังยกเลิกการติดต่อร้านค้า");
                                try
                                {
                                    using (var service = new JobService())
                                    {
                                        var result = await service.CancelContactMerchant(job.OutboundRequestId, e);

                                        // The service result is handed over only when the
                                        // indicator raises OnHide, so the caller resumes after the
                                        // indicator is gone.
                                        indicator.OnHide += (se, ev) => tcs.SetResult(result);
                                    }
                                }
                                catch (Exception ex)
                                {
                                    // Any exception from the service is shown as an on-screen
                                    // error and gives false, instead of escaping from the event
                                    // handler.
                                    indicator.SetError(ex.Message, TextAlignment.Center);
                                    indicator.OnHide += (se, ev) => tcs.SetResult(false);
                                }
                            }
                            // Leaves the handler so the false result below is not also set.
                            // SetResult on a source that is already completed throws.
                            return;
                        }
                        tcs.SetResult(false);
                        
                    }
                    else
                    {
                        tcs.SetResult(false);
                    }
                };
                var view = new CancelCallReasonPage
                {
                    BindingContext = vm
                };
                await Application.Current.MainPage.Navigation.PushAsync(view);
               
            }
            else
            {
                tcs.SetResult(false);
                
            }
            return await tcs.Task;
        }

        /// <summary>
        /// Like ViewDetail, this resolves true right after pushing PreviewWorksheetPage for the
        /// job's OutboundRequestId. A non-JobCard also gets true, with no navigation.
        /// </summary>
        public static async Task<bool> PreviewWorksheet<T>(T param)
        {
            var tcs = new TaskCompletionSource<bool>();
            if (param is JobCard)
            {
                var job = param as JobCard;
                await Application.Current.MainPage.Navigation.PushAsync(new PreviewWorksheetPage(job.OutboundRequestId));
            }

            tcs.SetResult(true);
            return await tcs.Task;
        }


        /// <summary>
        /// Has the user confirm the job's TID on a modal VerifyTerminalIdPage. Confirming records
        /// the start of work together with the device location, and cancelling resolves false.
        /// </summary>
        public static async Task<bool> CheckIn<T>(T param)
        {
            var tcs = new TaskCompletionSource<bool>();
            if (param is JobCard)
            {
                var job = param as JobCard;
                var vm = new TextConfirmationViewModel(job.TID);
                vm.OnConfirmSuccess += async (s, e) =>
                {
                    // The top of the modal stack is checked before popping, so only the
                    // confirmation page is removed. LINQ's Last() throws InvalidOperationException
                    // if the modal stack is empty.
                    if (Application.Current.MainPage.Navigation.ModalStack.Last().GetType() ==
                        typeof(VerifyTerminalIdPage))
                    {
                        await Application.Current.MainPage.Navigation.PopModalAsync();
                        using (var indicator = new WorkingIndicator())
                        {
                            indicator.Show("กำลังบันทึกเวลาเริ่มงาน");
                            try
                            {
                                var locationService = new LocationService();
                                // The provider is fetched first and passed into GetLocation. A
                                // failure in either call lands in the catch below, which shows an
                                // error and gives false.
                                var locationProvider = await locationService.GetLocationProvider();
                                var location = await locationService.GetLocation(locationProvider);
                                // Only the request id and the two coordinates are sent. No
                                // timestamp is set here.
                                var checkInData = new JobCheckInModel
                                {
                                    OutboundRequestId = job.OutboundRequestId,
                                    Ladtitude = location.Latitude,
                                    longtitude = location.Longitude
                                };
                                using (var service = new JobService())
                                {
                                    var result = await service.CheckIn(checkInData);

                                    indicator.OnHide += (se, ev) => tcs.SetResult(result);
                                }
                            }
                            catch (Exception ex)
                            {
                                indicator.SetError(ex.Message, TextAlignment.Center);
                                indicator.OnHide += (se, ev) => tcs.SetResult(false);
                            }
                        }
                    }
                    else
                    {
                        tcs.SetResult(false);
                    }
                };
                // Cancelling pops the confirmation page if it is on top and then always resolves
                // false.
                vm.OnCancellation += async (s, e) =>
                {
                    if (Application.Current.MainPage.Navigation.ModalStack.Last().GetType() ==
                        typeof(VerifyTerminalIdPage))
                    {
                        await Application.Current.MainPage.Navigation.PopModalAsync();
                    }

                    tcs.SetResult(false);
                };
                var view = new VerifyTerminalIdPage
                {
                    BindingContext = vm
                };
                // The page goes on the modal stack, which is why both handlers inspect ModalStack
                // rather than NavigationStack.
                await Application.Current.MainPage.Navigation.PushModalAsync(view);
            }
            else
            {
                tcs.SetResult(false);
               
            }
            return await tcs.Task;
        }

        /// <summary>
        /// Calls JobService.CancelCheckIn at once, with no confirmation page. The result arrives
        /// when the indicator raises OnHide, and any exception shows its message and gives false.
        /// </summary>
        public static async Task<bool> CancelCheckIn<T>(T param)
        {
            var tcs = new TaskCompletionSource<bool>();
            if (param is JobCard)
            {
                var job = param as JobCard;
                using (var indicator = new WorkingIndicator())
                {
                    indicator.Show("กำลังยกเลิกบันทึกเวลาเริ่มงาน");
                    try
                    {
                        using (var service = new JobService())
                        {
                            var result = await service.CancelCheckIn(job.OutboundRequestId);

                            indicator.OnHide += (se, ev) => tcs.SetResult(result);
                        }
                    }
                    catch (Exception ex)
                    {
                        indicator.SetError(ex.Message, TextAlignment.Center);
                        indicator.OnHide += (se, ev) => tcs.SetResult(false);
                    }
                }
            }
            else
            {
                tcs.SetResult(false);
            }
            return await tcs.Task;
        }

        /// <summary>
        /// Uses the same confirmation flow as CheckIn against job.TID. The difference is that
        /// JobService.CheckOut receives only the OutboundRequestId and no location is read.
        /// </summary>
        public static async Task<bool> CheckOut<T>(T param)
        {
            var tcs = new TaskCompletionSource<bool>();
            if (param is JobCard)
            {
                var job = param as JobCard;
                var vm = new TextConfirmationViewModel(job.TID);
                vm.OnConfirmSuccess += async (s, e) =>
                {
                    if (Application.Current.MainPage.Navigation.ModalStack.Last().GetType() ==
                        typeof(VerifyTerminalIdPage))
                    {
                        await Application.Current.MainPage.Navigation.PopModalAsync();
                        using (var indicator = new WorkingIndicator())
                        {
                            indicator.Show("กำลังบันทึกเวลาเสร็จงาน");
                            try
                            {
                                using (var service = new JobService())
                                {
                                    var result = await service.CheckOut(job.OutboundRequestId);

                                    indicator.OnHide += (se, ev) => tcs.SetResult(result);
                                }
                            }
                            catch (Exception ex)
                            {
                                indicator.SetError(ex.Message, TextAlignment.Center);
                                indicator.OnHide += (se, ev) => tcs.SetResult(false);
                            }
                        }
                    }
                    else
                    {
                        tcs.SetResult(false);
                    }
                };
                // Same as the check-in cancel path: pop the page if it is on top, then resolve
                // false.
                vm.OnCancellation += async (s, e) =>
                {
                    if (Application.Current.MainPage.Navigation.ModalStack.Last().GetType() ==
                        typeof(VerifyTerminalIdPage))
                    {
                        await Application.Current.MainPage.Navigation.PopModalAsync();
                    }

                    tcs.SetResult(false);
                };
                var view = new VerifyTerminalIdPage
                {
                    BindingContext = vm
                };
                await Application.Current.MainPage.Navigation.PushModalAsync(view);
            }
            else
            {
                tcs.SetResult(false);
            }
            return await tcs.Task;
        }

        /// <summary>
        /// Mirrors CancelCheckIn but calls JobService.CancelCheckOut, again with no confirmation
        /// step.
        /// </summary>
        public static async Task<bool> CancelCheckOut<T>(T param)
        {
            var tcs = new TaskCompletionSource<bool>();
            if (param is JobCard)
            {
                var job = param as JobCard;
                using (var indicator = new WorkingIndicator())
                {
                    indicator.Show("กำลังยกเลิกบันทึกเวลาเสร็จงาน");
                    try
                    {
                        using (var service = new JobService())
                        {
                            var result = await service.CancelCheckOut(job.OutboundRequestId);

                            indicator.OnHide += (se, ev) => tcs.SetResult(result);
                        }
                    }
                    catch (Exception ex)
                    {
                        indicator.SetError(ex.Message, TextAlignment.Center);
                        indicator.OnHide += (se, ev) => tcs.SetResult(false);
                    }
                }
            }
            else
            {
                tcs.SetResult(false);
            }
            return await tcs.Task;
        }

        /// <summary>
        /// Loads the close-job detail and opens CloseJobIndex titled "JobNo-MerchantName". The task
        /// completes when the job is closed (OnJobClosed) or the page is left, e.g. after a check-out.
        /// </summary>
        public static async Task<bool> CloseJob<T>(T param)
        {
            var tcs = new TaskCompletionSource<bool>();
            if (param is JobCard)
            {
                var job = param as JobCard;
                // The indicator is disposed in the finally block once the push returns.
                var indicator = new WorkingIndicator();
                try
                {
                    indicator.Show("กำลังอ่านข้อมูลการปิดงาน");
                    using (var service = new JobService())
                    {
                        // There is no catch here. An exception from GetCloseJobDetail reaches the
                        // caller after the finally block has disposed the indicator.
                        var jobDetail = await service.GetCloseJobDetail(job.OutboundRequestId);

                        // When the detail comes back null, no page is opened.
                        if (jobDetail != null)
                        {
                            var view = new CloseJobIndex(jobDetail, job.Bank)
                            {
                                Title = $"{job.JobNo}-{job.MerchantName}"
                            };
                            // TrySetResult is used because OnJobClosed and Disappearing can both
                            // fire for the same page. Whichever runs first sets the result, and
                            // the later call is ignored instead of throwing.
                            view.OnJobClosed += async (s, e) =>
                            {
                                // Pops only while CloseJobIndex is the top page, so a page the
                                // user has already left is not popped a second time.
                                if (Application.Current.MainPage.Navigation.NavigationStack
                                        .Last().GetType() == typeof(CloseJobIndex))
                                {
                                    await Application.Current.MainPage.Navigation.PopAsync();
                                }

                                tcs.TrySetResult(true);
                            };
                            // A check-out leaves the page open (OnCheckout is raised for each step
                            // opened too), so the task completes with true once the page is left and
                            // the list is read again then.
                            view.Disappearing += (s, e) =>
                            {
                                // Disappearing also fires when another page is pushed over this
                                // one. The Contains check completes the task only once the page
                                // has actually left the stack.
                                if (!Application.Current.MainPage.Navigation.NavigationStack.Contains(view))
                                    tcs.TrySetResult(true);
                            };
                            // This is an animated push. Awaiting it returns when the page is
                            // shown, before the task completes, and the finally block then
                            // disposes the indicator.
                            await Application.Current.MainPage.Navigation.PushAsync(view, true);
                        }
                    }
                }
                finally
                {
                    indicator?.Dispose();
                }
            }
            // Waits for whichever of the two page handlers completes the source first.
            return await tcs.Task;
        }

   
    }
}
