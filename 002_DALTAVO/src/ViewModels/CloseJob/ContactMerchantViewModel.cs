/*
 * Drives the screen for recording the outcome of a call to a merchant for one job card. The card
 * constructor wires the commands, starts loading the job details and the call history for the
 * card's OutboundRequestId, and seeds SelectedCallReason with a placeholder. Picking a reason
 * opens a modal CallReasonPicker and waits for a MessagingCenter message, then fetches that
 * reason's additional fields into Additionals. Saving sends the loaded Item's request id, the
 * chosen reason, the device location and those fields to the job service, and reports the outcome
 * through OnSaveChange once the working indicator hides.
 */
using Acr.UserDialogs;
using DALTAVO.Helper.UI;
using DALTAVO.Model.CloseJob;
using DALTAVO.Models;
using DALTAVO.ModernViews.Picker;
using DALTAVO.Services;
using DALTAVO.ViewModel.CloseJob;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace DALTAVO.ViewModels.CloseJob
{
    public class ContactMerchantViewModel : BaseViewModel
    {
        private JobDetails _item;
        private OncallReasonModel _selectedCallReason;

        public JobDetails Item
        {
            get => _item;
            set => SetProperty(ref _item, value);
        }
        public OncallReasonModel SelectedCallReason
        {
            get => _selectedCallReason;
            set => SetProperty(ref _selectedCallReason, value);
        }

        public Command LoadJobDetailCommand { get; set; }
        public Command LoadHistoryCommand { get; set; }
        public Command SelectCallReasonCommand { get; set; }
        public Command SaveResutlCommand { get; set; }
        public Command CopyContactCommand { get; set; }
        public Command CopyPhoneNoCommand { get; set; }
        public Command CopyPhoneNo2Command { get; set; }

        public ObservableCollection<CloseJobCallLogViewModel> History { get; set; }
        public ObservableCollection<AdditionalFieldModel> Additionals { get; set; }

        /// <summary>
        /// Raised after Additionals has been refilled for a newly picked reason, so listeners can
        /// react to the new field list.
        /// </summary>
        public event EventHandler AdditionalFieldChange;
        /// <summary>
        /// Carries the save outcome: the service result, or false when saving threw.
        /// </summary>
        public event EventHandler<bool> OnSaveChange;

        /// <summary>
        /// Readonly and true, so the can-execute check of SelectCallReasonCommand always passes.
        /// </summary>
        private readonly bool _canSelecting = true;
        /// <summary>
        /// Leaves every command and collection null; only the card constructor makes the instance
        /// usable.
        /// </summary>
        public ContactMerchantViewModel()
        {
        }
        public ContactMerchantViewModel(JobCard card)
        {
            Title = $"{card.JobNo} {card.MerchantName}";
            LoadJobDetailCommand = new Command(async () => await ExecuteLoadJobDetailCommand(card.OutboundRequestId));
            LoadHistoryCommand = new Command(async () => await ExecuteLoadHistoryCommand(card.OutboundRequestId));
            SelectCallReasonCommand = new Command(async () => await ExecuteSelectCallReasonCommandAsync(), () => _canSelecting);
            SaveResutlCommand = new Command(async () => await ExecuteSaveResultCommand());
            CopyContactCommand = new Command(() => ExecuteCopyContactCommand());
            CopyPhoneNoCommand = new Command(() => ExecuteCopyPhoneNoCommand());
            CopyPhoneNo2Command = new Command(() => ExecuteCopyPhoneNo2Command());

            History = new ObservableCollection<CloseJobCallLogViewModel>();
            Additionals = new ObservableCollection<AdditionalFieldModel>();
            // Both loads start here without being awaited, so the constructor returns before any
            // data arrives; the argument passed to Execute is ignored because the lambdas already
            // captured card.
            LoadJobDetailCommand.Execute(card.OutboundRequestId);
            LoadHistoryCommand.Execute(card.OutboundRequestId);

            // Placeholder with only a display name, shown until a reason is picked; saving before
            // picking sends this placeholder's CallReasonId.
            SelectedCallReason = new OncallReasonModel() { OncallReasonName = "แตะเพื่อเลือกผลการโทร" };
        }

        async Task ExecuteLoadJobDetailCommand(Guid outboundRequestId)
        {
            // A second call while a load is running returns without reloading.
            if (IsBusy)
                return;

            IsBusy = true;

            using (var indicator = new WorkingIndicator())
            {
                try
                {
                    indicator.Show($"กำลังอ่านรายละเอียดงาน");
                    using (var jobService = new JobService())
                    {
                        var res = await jobService.GetJobDetail(outboundRequestId);

                        // A null result keeps the previous Item.
                        if (res != null)
                            Item = res;
                    }
                }
                catch (Exception ex)
                {
                    // Errors are shown on the indicator and not rethrown, so the command never
                    // faults.
                    indicator.SetError(ex.Message, TextAlignment.Center);
                }
                finally
                {
                    IsBusy = false;
                }
            }
        }

        /// <summary>
        /// Neither reads nor sets IsBusy, so it runs alongside the detail load the constructor
        /// starts just before it.
        /// </summary>
        async Task ExecuteLoadHistoryCommand(Guid outboundRequestId)
        {
            using (var indicator = new WorkingIndicator())
            {
                try
                {
                    indicator.Show($"กำลังอ่านประวัติการติดต่อร้านค้า");

                    using (var jobService = new JobService())
                    {
                        var res = await jobService.GetCallHistory(outboundRequestId);

                        if (res != null)
                        {
                            // Clearing and re-adding keeps the same collection instance bound to
                            // the view; a null result leaves the old history in place.
                            History.Clear();
                            foreach (var itm in res)
                                History.Add(itm);
                        }
                    }
                }
                catch (Exception ex)
                {
                    indicator.SetError(ex.Message, TextAlignment.Center);
                }
            }
        }

        async Task ExecuteSelectCallReasonCommandAsync()
        {
            // The picker opens only when no CallReasonPicker is already on the modal stack, so
            // repeated taps don't stack pickers.
            if (Application.Current.MainPage.Navigation.ModalStack.Where(x => x.GetType() == typeof(CallReasonPicker)).Count() <= 0)
            {
                // A picker closed without a pick leaves its subscription behind; drop it first.
                MessagingCenter.Unsubscribe<Picker.CallReasonPickerViewModel, OncallReasonModel>(this, "PickCallReason");
                MessagingCenter.Subscribe<Picker.CallReasonPickerViewModel, OncallReasonModel>(this, "PickCallReason", async (obj, item) =>
                {
                    // Closes the top modal page only when one is open.
                    if (Application.Current.MainPage.Navigation.ModalStack.Count > 0)
                        await Application.Current.MainPage.Navigation.PopModalAsync();

                    var cbItem = item;
                    SelectedCallReason = cbItem;

                    using (var indicator = new WorkingIndicator())
                    {
                        try
                        {
                            indicator.Show($"กำลังอ่านรายละเอียดงาน");

                            using (var jobService = new JobService())
                            {
                                var res = await jobService.GetCallReasonAdditionalField(SelectedCallReason.CallReasonId);

                                if (res != null)
                                {
                                    Additionals.Clear();
                                    foreach (var itm in res)
                                        Additionals.Add(itm);

                                    // Raised only when the fetch returned a list; a null result
                                    // keeps the previous reason's fields.
                                    AdditionalFieldChange?.Invoke(this, new EventArgs());
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            indicator.SetError(ex.Message, TextAlignment.Center);
                        }
                        finally
                        {
                            // Clears IsBusy in every outcome of the field fetch.
                            IsBusy = false;
                        }
                    }

                    // Makes the subscription one-shot, so later messages are ignored until the
                    // picker is opened again.
                    MessagingCenter.Unsubscribe<Picker.CallReasonPickerViewModel, OncallReasonModel>(this, "PickCallReason");
                });

                // Pushed after subscribing, so a pick made in the picker already has a handler.
                await Application.Current.MainPage.Navigation.PushModalAsync(new CallReasonPicker());
            }
        }

        /// <summary>
        /// The returned task completes only when the indicator raises OnHide, with the service
        /// result or with false if anything threw.
        /// </summary>
        async Task<bool> ExecuteSaveResultCommand()
        {
            // Bridges the indicator's OnHide event to the awaited result.
            var tcs = new TaskCompletionSource<bool>();
            using (var indicator = new WorkingIndicator())
            {
                try
                {
                    indicator.Show($"กำลังบันทึกผลการติดต่อร้านค้า");

                    using (var jobService = new JobService())
                    {
                        var locationService = new LocationService();
                        // The location is read just before saving, and its latitude and longitude
                        // go with the call result.
                        var provider = await locationService.GetLocationProvider();
                        var currentLocation = await locationService.GetLocation(provider);
                        // Needs Item loaded; before the detail load finishes Item is null and the
                        // exception lands in the catch below.
                        var res = await jobService.ContactMerchant(Item.OutboundRequestId, SelectedCallReason.CallReasonId, currentLocation.Latitude, currentLocation.Longitude, Additionals.ToList());

                        // Attached before SetMessage so hiding the success message completes tcs;
                        // a false result sets no message here.
                        indicator.OnHide += (s, e) =>
                        {
                            OnSaveChange?.Invoke(this, res);
                            tcs.SetResult(res);
                        };

                        if (res)
                            indicator.SetMessage("บันทึกผลการโทรสำเร็จ");
                    }
                }
                catch (Exception ex)
                {
                    // Any failure, whether from the location, the service or a null Item, reports
                    // false once the error is hidden.
                    indicator.OnHide += (s, e) =>
                    {
                        OnSaveChange?.Invoke(this, false);
                        tcs.SetResult(false);
                    };

                    indicator.SetError(ex.Message, TextAlignment.Center);
                }
            }
            return await tcs.Task;
        }

        void ExecuteCopyContactCommand()
        {
            // Requires a loaded Item; the toast repeats the copied text.
            MobileManagementService.SetClipboard(Item.MerchantContact);
            MessageService.Show($"{Item.MerchantContact} คัดลอกไปคลิปบอร์ดแล้ว");
        }
        void ExecuteCopyPhoneNoCommand()
        {
            MobileManagementService.SetClipboard(Item.MerchantContactPhone);
            MessageService.Show($"{Item.MerchantContactPhone} คัดลอกไปคลิปบอร์ดแล้ว");
        }
        void ExecuteCopyPhoneNo2Command()
        {
            MobileManagementService.SetClipboard(Item.SOLVALIASuccessPhoneNo);
            MessageService.Show($"{Item.SOLVALIASuccessPhoneNo} คัดลอกไปคลิปบอร์ดแล้ว");
        }
    }
}
