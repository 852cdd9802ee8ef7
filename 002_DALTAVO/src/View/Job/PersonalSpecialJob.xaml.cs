/*
 * Shows the user's special jobs as a searchable list and runs each job's field workflow from a
 * tap. SetData loads the jobs through CloseJobService into the Items collection, and the page
 * title tracks the count. A tapped open job gets an action sheet whose choices depend on its call,
 * check-in, check-out and signature flags. Each action either pushes another page or calls the
 * service and then changes the matching Items row in place, found by OutboundRequestId. Search
 * puts a filtered copy in listView.ItemsSource, so Items stays the full list that every handler
 * reads and changes.
 */
using DALTAVO.Convertibility;
using DALTAVO.Extensions;
using DALTAVO.Helper;
using DALTAVO.Helper.UI;
using DALTAVO.Model;
using DALTAVO.Model.CloseJob;
using DALTAVO.Model.Location;
using DALTAVO.Services;
using DALTAVO.View.CloseJob;
using DALTAVO.View.CloseJob.Control;
using DALTAVO.ViewModel.CloseJob;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DALTAVO.View.Job
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PersonalSpecialJob : ContentPage
    {

        #region pull to refresh
        /// <summary>
        /// Backing field for the pull-to-refresh flag. OnPropertyChanged lets bindings on this page
        /// see each change, because the page is its own binding context.
        /// </summary>
        private bool _isRefreshing = false;
        public bool IsRefreshing
        {
            get { return _isRefreshing; }
            set
            {
                _isRefreshing = value;
                OnPropertyChanged("IsRefreshing");
            }

        }

        /// <summary>
        /// Each read of this property returns a new Command. The command raises IsRefreshing,
        /// starts a reload through SetData and lowers the flag again. SetData also turns
        /// listView.IsRefreshing on and off by itself.
        /// </summary>
        public ICommand GridRefresh
        {
            get
            {
                return new Command(async (async) =>
                {
                    IsRefreshing = true;
                    SetData();
                    IsRefreshing = false;
                });
            }
        }
        #endregion



        /// <summary>
        /// Master list of rows. SetData refills it, and the action handlers flip flags on its rows
        /// or remove them. Search only reads it to build filtered copies.
        /// </summary>
        public ObservableCollection<JobListViewModel> Items = new ObservableCollection<JobListViewModel>();
        public PersonalSpecialJob()
        {
            InitializeComponent();
            // Search matches typed text against JobNo and TerminalId, so the bar opens the numeric
            // keyboard.
            searchBar.Keyboard = Keyboard.Numeric;
            // With the page as binding context, bindings resolve to this page's own properties,
            // such as IsRefreshing and GridRefresh.
            this.BindingContext = this;
            // The title is rebuilt on every Clear, Add and Remove, so it counts Items and not the
            // filtered list. For example, after SetData loads 5 rows the title ends in "(5)", even
            // while a search shows only 2 of them.
            Items.CollectionChanged += (s, e) =>
            {
                this.Title = String.Format("งานพิเศษ ({0})", Items.Count);
            };
            // The first load starts here and is not awaited, so the constructor returns before the
            // data arrives.
            SetData();
        }

        /// <summary>
        /// Pops this page off the navigation stack. Any exception is swallowed and null is returned
        /// instead, so callers never see a failed pop.
        /// </summary>
        public async Task<Page> DoPopAsync()
        {
            try
            {
                return await this.Navigation.PopAsync();
            }
            catch (Exception ex)
            {
                return null;
            }
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
        }


        /// <summary>
        /// Tap handler. It picks the actions offered from the job's state flags and sends the
        /// chosen label to the matching workflow method.
        /// </summary>
        private async void ListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            if (e.Item == null) return;
            JobListViewModel job = (JobListViewModel)e.Item;
            // A null urgency status, or "CLOSED" in any letter case (ToUpper), skips the action
            // sheet and opens the detail page directly.
            if (job.UrgencyStatus == null || job.UrgencyStatus.ToUpper() == "CLOSED")
            {
                GotoDetail(job);
            }
            else
            {

                List<string> itemlist = new List<string>();
                // Check-in steps are offered only when IsCall and IsCallComplete are both true.
                // Otherwise the user can only pre-call or view details.
                if (job.IsCall == true && job.IsCallComplete == true)
                {
                    // Not yet checked in: offer pre-call, cancelling the call, check-in and
                    // details.
                    if (job.IsCheckIn == false)
                    {
                        itemlist.Add(WSConstant.JOB_PRE_CALL);
                        itemlist.Add(WSConstant.JOB_CANCEL_CUSTOMER);
                        itemlist.Add(WSConstant.JOB_CHECK_IN);
                        itemlist.Add(WSConstant.JOB_SHOW_DETAIL);
                    }
                    else
                    {
                        // Checked in: check-in can be cleared only while there is no check-out.
                        // Then either check-out or clear check-out is offered. For example,
                        // IsCheckIn true and IsCheckOut false gives clear check-in, check out,
                        // close and details.
                        if (job.IsCheckOut == false)
                        {
                            itemlist.Add(WSConstant.JOB_CLEAR_CHECKIN);
                        }

                        if (job.IsCheckOut == false)
                        {
                            itemlist.Add(WSConstant.JOB_CHECK_OUT);
                        }
                        else
                        {
                            itemlist.Add(WSConstant.JOB_CLEAR_CHECKOUT);
                        }
                        itemlist.Add(WSConstant.JOB_CLOSE);
                        itemlist.Add(WSConstant.JOB_SHOW_DETAIL);
                    }
                }
                else
                {
                    itemlist.Add(WSConstant.JOB_PRE_CALL);
                    itemlist.Add(WSConstant.JOB_SHOW_DETAIL);

                }
                // Worksheet info is added for any signed job, whichever branch built the list
                // above.
                if (job.IsSignature)
                {
                    itemlist.Add(WSConstant.JOB_WORKSHEET_INFO);
                }
                var button = itemlist.ToArray();
                // The sheet has no cancel or destroy buttons. The returned label is matched
                // against the WSConstant values, and anything that matches no case, such as no
                // choice made, falls to default and does nothing.
                string choose = await this.DisplayActionSheet("", null, null, button);
                switch (choose)
                {
                    case WSConstant.JOB_SHOW_DETAIL:
                        GotoDetail(job);
                        break;
                    case WSConstant.JOB_PRE_CALL_COMPLETE:
                        PreCall(job, choose);
                        break;
                    case WSConstant.JOB_PRE_CALL:
                        PreCall(job, choose);
                        break;
                    case WSConstant.JOB_CANCEL_CUSTOMER:
                        // Cancelling the call needs an extra yes/no confirmation before CancelCall
                        // runs.
                        bool cancel = await DisplayAlert("ยืนยัน", "ต้องการยกเลิกการโทร", "ตกลง", "ยกเลิก");
                        if (cancel)
                        {
                            CancelCall(job, choose);
                        }
                        break;
                    case WSConstant.JOB_CHECK_IN:
                        CheckIn(job);
                        break;
                    case WSConstant.JOB_CLEAR_CHECKIN:
                        ClearCheckIn(job);
                        break;
                    case WSConstant.JOB_CHECK_OUT:
                        CheckOut(job);
                        break;
                    case WSConstant.JOB_CLEAR_CHECKOUT:
                        ClearCheckOut(job);
                        break;
                    case WSConstant.JOB_CLOSE:
                        CloseJob(job);
                        break;
                    case WSConstant.JOB_CONFIRM:
                        DoCloseJob(job);
                        break;
                    case WSConstant.JOB_WORKSHEET_INFO:
                        // Worksheet info is handed to a new PersonalJob built with true, passing
                        // the job and the chosen label.
                        PersonalJob vm = new PersonalJob(true);
                        vm.WorksheetInfo(job, choose);
                        break;
                    default:
                        break;
                }
            }
            ((ListView)sender).SelectedItem = null;
        }

        /// <summary>
        /// Filters the full Items list each time, so deleting characters widens the result again.
        /// The copy holds the same objects, so later flag changes on Items rows also show in the
        /// filtered view. A null JobNo or TerminalId counts as empty.
        /// </summary>
        private void Search(string str)
        {
            // A null text becomes empty. An empty string is contained in every value, so a cleared
            // search box shows all rows again.
            str = (str ?? string.Empty).Trim();
            List<JobListViewModel> objs = Items.Where(x => (x.JobNo ?? string.Empty).Contains(str) || (x.TerminalId ?? string.Empty).Contains(str)).ToList();
            // Each search makes a new collection. Removing a row from Items does not reach it,
            // which is why CloseJob removes the row from both.
            listView.ItemsSource = new ObservableCollection<JobListViewModel>(objs);
        }

        /// <summary>
        /// Reloads Items from the server. The using block disposes the service once the awaited
        /// call has finished.
        /// </summary>
        private async void SetData()
        {
            using (CloseJobService service = new CloseJobService())
            {
                listView.IsRefreshing = true;
                var response = await service.ReadPersonalSpecialJob(App.Token);
                // On any status other than OK, the spinner stops and the page closes itself
                // through DoPopAsync.
                if (response.Code == System.Net.HttpStatusCode.OK)
                {
                    // Maps each JobMobileModel to a row: AppointmentDate becomes CommitDate,
                    // JobDetail becomes Detail and TID becomes TerminalId. Select is lazy, so the
                    // mapping runs inside the foreach below.
                    var objs = (response.Data as List<JobMobileModel>).Select(x => new JobListViewModel
                    {
                        OutboundRequestId = x.OutboundRequestId,
                        Bank = x.Bank,
                        CommitDate = x.AppointmentDate,
                        Detail = x.JobDetail,
                        JobNo = x.JobNo,
                        MerchantName = x.MerchantName,
                        TerminalId = x.TID,
                        JobStatus = x.JobStatus,
                        IsCall = x.IsCall,
                        IsCallComplete = x.IsCallComplete,
                        IsCheckIn = x.IsCheckIn,
                        IsCheckOut = x.IsCheckOut,
                        IsSignature = x.IsSignature,
                        IsDeliveryReceive = x.IsDeliveryReceive,
                        JobType = x.JobType,
                        TypeOfServiceFee = x.TypeOfServiceFee,
                        UrgencyStatus = x.UrgencyStatus,
                        WithdrawStatus = x.WithdrawStatus
                    });
                    // Items is cleared and refilled, not replaced, so the CollectionChanged
                    // handler that keeps the title up to date stays attached.
                    Items.Clear();
                    foreach (var obj in objs)
                    {
                        Items.Add(obj);
                    }

                    listView.IsRefreshing = false;

                    // Points the list back at Items, which replaces any filtered collection that
                    // Search had set.
                    listView.ItemsSource = Items;


                }
                else
                {
                    listView.IsRefreshing = false;
                    await DoPopAsync();
                }
            }
        }




        #region job action check-in


        /// <summary>
        /// Pushes a confirmation page that is given the job's TerminalId, true and an error
        /// message. DoCheckIn runs only when that page raises OnConfirm.
        /// </summary>
        private async void CheckIn(JobListViewModel job)
        {
            CloseJobConfirmationPage checkInPage = new CloseJobConfirmationPage(job.TerminalId, true, "Terminal Id ไม่ถูกต้อง กรุณาดูจากสลิปทดสอบและยืนยันอีกครั้ง");
            checkInPage.OnConfirm += (object sender, EventArgs args) =>
            {
                DoCheckIn(job);
            };
            await this.Navigation.PushAsync(checkInPage);
        }
        /// <summary>
        /// Records check-in with the device position. It finds a location provider first, then
        /// reads a location from that provider, and sends latitude and longitude with the job id.
        /// OutboundRequestId.Value throws if the id is null.
        /// </summary>
        private async void DoCheckIn(JobListViewModel job)
        {
            using (WorkingIndicator indicator = new WorkingIndicator())
            {
                indicator.Show("กำลังบันทึกเวลาเริ่มงาน");

                LocationService locationService = new LocationService();
                string provider = await locationService.GetLocationProvider();
                LocationModel location = await locationService.GetLocation(provider);
                CloseJobService service = new CloseJobService();
                var response = await service.WriteCheckIn(App.Token, job.OutboundRequestId.Value, location.Latitude, location.Longitude);
                if (response.Code == System.Net.HttpStatusCode.OK)
                {
                    MobileResultModel result = response.Data as MobileResultModel;
                    // The row is marked checked-in only when the server reports Result true. The
                    // result message is shown either way.
                    if (result.Result)
                    {
                        // The row is looked up in Items by id, not by reference, so the change
                        // lands on the master list whichever collection the tap came from.
                        JobListViewModel item = Items.Where(x => x.OutboundRequestId == job.OutboundRequestId).FirstOrDefault();
                        if (item != null)
                        {
                            item.IsCheckIn = true;
                        }
                    }
                    indicator.SetMessage(result.Message);
                }
                else
                {
                    indicator.SetError(response.Message);
                }

            }
        }


        /// <summary>
        /// If the job is already checked out, clearing check-in first asks for confirmation.
        /// Otherwise it clears at once.
        /// </summary>
        private async void ClearCheckIn(JobListViewModel item)
        {

            if (item.IsCheckOut)
            {
                var confirm = await DisplayAlert("ยืนยัน", "มีรายการบันทึกเวลาเสร็จงานแล้ว ต้องการยกเลิกบันทึกการเข้าร้านค้าหรือไม่", "ตกลง", "ยกเลิก");
                if (confirm)
                {
                    DoClearCheckIn(item);
                }
            }
            else
            {
                DoClearCheckIn(item);
            }

        }

        /// <summary>
        /// Asks the server to delete the check-in, passing the nullable id as it is. Only a Result
        /// of true resets IsCheckIn on the Items row. A false Result or a non-OK status shows the
        /// response message as an error.
        /// </summary>
        private async void DoClearCheckIn(JobListViewModel item)
        {
            using (WorkingIndicator indicator = new WorkingIndicator())
            {
                indicator.Show("กำลังยกเลิกการบันทึกเวลาเริ่มงาน");
                CloseJobService service = new CloseJobService();
                var response = await service.DeleteCheckIn(App.Token, item.OutboundRequestId);
                if (response.Code == System.Net.HttpStatusCode.OK)
                {
                    if ((response.Data as MobileResultModel).Result)
                    {
                        Items.Where(x => x.OutboundRequestId == item.OutboundRequestId).FirstOrDefault().IsCheckIn = false;
                        indicator.SetMessage(response.Message);
                    }
                    else
                        indicator.SetError(response.Message);
                }
                else
                {
                    indicator.SetError(response.Message);
                }

            }
        }
        #endregion

        /// <summary>
        /// Same confirm-then-act pattern as CheckIn, but the confirmation page is given false and a
        /// longer warning about a mismatched TID.
        /// </summary>
        private async void CheckOut(JobListViewModel job)
        {
            CloseJobConfirmationPage checkInPage = new CloseJobConfirmationPage(job.TerminalId, false, "TID ที่ใส่ไม่ถูกต้อง กรุณาตรวจสอบอีกและใส่อีกครั้งหากคีย์ TID ไม่ตรงตามสลิป ***** ระวังข้อความนี้เตือนอีกนัยหนึ่ง คือคุณทำการ Initial ผิด TID ***** โปรดตรวจสอบให้ละเอียดอีกครั้ง");
            checkInPage.OnConfirm += (object sender, EventArgs args) =>
            {
                DoCheckOut(job);
            };
            await this.Navigation.PushAsync(checkInPage);

        }
        /// <summary>
        /// Records check-out without location data. On Result true it sets IsCheckOut on the
        /// matching row.
        /// </summary>
        private async void DoCheckOut(JobListViewModel job)
        {
            using (WorkingIndicator indicator = new WorkingIndicator())
            {
                indicator.Show("กำลังบันทึกเวลาเสร็จงาน");
                CloseJobService service = new CloseJobService();
                var response = await service.WriteCheckOut(App.Token, job.OutboundRequestId.Value);
                if (response.Code == System.Net.HttpStatusCode.OK)
                {
                    if ((response.Data as MobileResultModel).Result)
                    {
                        JobListViewModel item = Items.Where(x => x.OutboundRequestId == job.OutboundRequestId).FirstOrDefault();
                        if (item != null)
                        {
                            item.IsCheckOut = true;
                        }

                        indicator.SetMessage(response.Message);
                    }
                    else
                    {
                        // A rejection from the server is shown with start-aligned text, while the
                        // other errors here use SetError's default alignment.
                        indicator.SetError(response.Message, TextAlignment.Start);
                    }
                }
                else
                {
                    indicator.SetError(response.Message);
                }

            }
        }






        /// <summary>
        /// Clears check-out directly, with no confirmation. On Result true it resets IsCheckOut on
        /// the Items row.
        /// </summary>
        private async void ClearCheckOut(JobListViewModel job)
        {

            using (WorkingIndicator indicator = new WorkingIndicator())
            {
                indicator.Show("กำลังยกเลิกการบันทึกออกร้านค้า");
                CloseJobService service = new CloseJobService();
                var response = await service.DeleteCheckOut(App.Token, job.OutboundRequestId);
                if (response.Code == System.Net.HttpStatusCode.OK)
                {
                    if ((response.Data as MobileResultModel).Result)
                    {
                        Items.Where(x => x.OutboundRequestId == job.OutboundRequestId).FirstOrDefault().IsCheckOut = false;
                        indicator.SetMessage(response.Message);
                    }
                    else
                        indicator.SetError(response.Message);
                }
                else
                {
                    indicator.SetError(response.Message);
                }

            }
        }

        /// <summary>
        /// Loads full job detail first. GetJobDetail returns null after showing an error, and in
        /// that case no close page is pushed.
        /// </summary>
        private async void CloseJob(JobListViewModel param)
        {
            JobDetailViewModel job = await GetJobDetail(param);
            if (job != null)
            {
                // The title joins job number and merchant name with a hyphen, for example
                // "1234-Shop".
                CloseJobIndex vm = new CloseJobIndex(job, param.Bank)
                {
                    Title = String.Format("{0}-{1}", param.JobNo, param.MerchantName)
                };

                // After the close page reports the job closed, it is popped and the row is removed
                // from Items and from any filtered list. When ItemsSource is Items itself, the
                // second Remove finds nothing and returns false.
                vm.OnJobClosed += async (s, e) =>
                {
                    await DoPopAsync();
                    Items.Remove(param);
                    (listView.ItemsSource as ObservableCollection<JobListViewModel>)?.Remove(param);
                };

                await this.Navigation.PushAsync(vm, true);
            }

        }

        /// <summary>
        /// Opens the pre-onsite call page for the loaded detail. Its title puts the chosen action
        /// label before the job number and merchant name.
        /// </summary>
        private async void PreCall(JobListViewModel param, string title)
        {
            JobDetailViewModel job = await GetJobDetail(param);
            if (job != null)
            {
                PreOnsiteCall vm = new PreOnsiteCall(job)
                {
                    Title = String.Format("{0}-{1} {2}", title, param.JobNo, param.MerchantName)
                };
                // Seeds the call page with the call reason already stored on the job.
                vm.LastCallReasonId = job.CallReasonId;
                // After a save, a job now marked called gets IsCall set on its row. A save that
                // also closes the job removes that row from Items.
                vm.OnSave += (s, e) =>
                {
                    if (e.Item.IsCall)
                    {
                        JobListViewModel item = Items.Where(x => x.OutboundRequestId == e.Item.OutboundRequestId).FirstOrDefault();
                        if (item != null)
                        {
                            item.IsCall = true;
                        }
                    }
                    if (e.IsCloseJob)
                    {
                        JobListViewModel item = Items.Where(x => x.OutboundRequestId == e.Item.OutboundRequestId).FirstOrDefault();
                        Items.Remove(item);
                    }
                };

                await this.Navigation.PushAsync(vm);
            }

        }

        /// <summary>
        /// Pushes the cancel-call page for the job id, which must not be null. A successful cancel
        /// is handled by View_OnCancelSuccess.
        /// </summary>
        private async void CancelCall(JobListViewModel param, string title)
        {
            CancelCallView vm = new CancelCallView(param.OutboundRequestId.Value)
            {
                Title = title
            };
            vm.OnCancelSuccess += View_OnCancelSuccess;
            await this.Navigation.PushAsync(vm);
        }

        /// <summary>
        /// After a cancel, the whole list is reloaded from the server instead of editing one row.
        /// </summary>
        private void View_OnCancelSuccess(object sender, EventArgs e)
        {
            SetData();
        }

        /// <summary>
        /// The detail page gets only the job id.
        /// </summary>
        private async void GotoDetail(JobListViewModel jobListViewModel)
        {
            JobDetailPage vm = new JobDetailPage(jobListViewModel.OutboundRequestId.Value);
            await this.Navigation.PushAsync(vm);
        }


        /// <summary>
        /// Fetches one job by id and maps it to the detail model. MerchantAddress2 is District and
        /// Province joined by a space. MerchantLocation is "latitude,longitude", for example
        /// "13.7,100.5". On a non-OK status it shows the error and returns null, which callers must
        /// check.
        /// </summary>
        public async Task<JobDetailViewModel> GetJobDetail(JobListViewModel jobListViewModel)
        {
            using (WorkingIndicator indicator = new WorkingIndicator())
            {
                indicator.Show("กำลังอ่านข้อมูลงาน");
                CloseJobService service = new CloseJobService();
                var response = await service.ReadJobByOutboundRequestId(App.Token, jobListViewModel.OutboundRequestId.Value);
                if (response.Code == System.Net.HttpStatusCode.OK)
                {
                    JobModel job = response.Data as JobModel;
                    return new JobDetailViewModel
                    {
                        OutboundRequestId = job.OutboundRequestId,
                        JobNo = job.JobNo,
                        UrgencyStatus = job.UrgencyStatus,
                        JobStatus = job.JobStatus,
                        JobCommitDate = job.AppointmentDate,
                        JobDeliveryStatus = job.DeliveryStatus,
                        JobDetail = job.JobDetail,
                        JobRemark = job.JobRemark,
                        JobProblem = job.JobProblem,
                        JobLocation = job.JobLocation,
                        MerchantId = job.MID,
                        MerchantName = job.MerchantName,
                        MerchantAddress = job.Address,
                        MerchantAddress2 = job.District + " " + job.Province,
                        MerchantLatitude = job.MerchantLatitude,
                        MerchantLogitude = job.MerchantLongitude,
                        MerchantLocation = job.MerchantLatitude + "," + job.MerchantLongitude,
                        TerminalId = job.TID,
                        TerminalSoftware = job.TerminalSoftware,
                        TerminalCommunication = job.TerminalCommunication,
                        TerminalModel = job.TerminalModel,
                        TypeOfServiceFee = job.TypeOfServiceFee,
                        MerchantContact = job.Coordinator,
                        MerchantContactPhone = job.ContactPhone,
                        SpecialRemark = job.Reason,
                        HeaderLine1 = job.HeaderSlipLine1,
                        HeaderLine2 = job.HeaderSlipLine2,
                        HeaderLine3 = job.HeaderSlipLine3,
                        IsCall = job.IsCall,
                        CallReasonId = job.CallReasonId,
                        CallReasonName = job.CallReasonName,
                        IsCheckIn = job.IsCheckIn,
                        JobType = job.JobType,
                        UsedItem = job.DeliveryItems,
                        OldItem = job.OldItems,
                        ReturnItem = job.ReturnItems,
                        KCIResult = job.KciResult,
                        ActionDateTime = job.ActionDateTime,
                        FinishDateTime = job.FinishDateTime,
                    };
                }
                else
                {
                    indicator.SetError(response.Message);
                    return null;
                }
            }
        }



        #region close job
        /// <summary>
        /// Pushes the TerminalId confirmation page. Confirming removes the row from Items only, and
        /// the cancel handler does nothing.
        /// </summary>
        private async void DoCloseJob(JobListViewModel job)
        {
            CloseJobConfirmationPage checkInPage = new CloseJobConfirmationPage(job.TerminalId, true, "Terminal Id ไม่ถูกต้อง กรุณาดูจากสลิปทดสอบและยืนยันอีกครั้ง");
            checkInPage.OnConfirm += (object sender, EventArgs args) =>
            {
                Items.Remove(job);
            };
            checkInPage.OnCancel += (object sender, EventArgs args) =>
            {
            };
            await this.Navigation.PushAsync(checkInPage);
        }
        #endregion

        /// <summary>
        /// The search button filters again using the bar's current text.
        /// </summary>
        private void SearchBar_SearchButtonPressed(object sender, EventArgs e)
        {
            SearchBar bar = (sender as SearchBar);
            Search(bar.Text);

        }

        /// <summary>
        /// Filters on every text change, so results follow each keystroke.
        /// </summary>
        private void SearchBar_TextChanged(object sender, TextChangedEventArgs e)
        {
            Search(e.NewTextValue);
        }
    }
}
