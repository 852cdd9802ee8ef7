/*
 * Shows the signed-in technician's assigned jobs in a searchable list, loaded from CloseJobService
 * into the shared Items collection. Tapping a job opens an action sheet whose choices depend on
 * the job's call, check-in, check-out and signature flags. Each choice either calls the service
 * and flips the matching flag on the job in Items, or pushes another page. The pushed pages report
 * back through events, which reload the list or remove the job. Search shows a filtered copy of
 * Items, while SetData points the list back at Items itself.
 */
using DALTAVO.Convertibility;
using DALTAVO.Helper.UI;
using DALTAVO.Services;
using DALTAVO.View.CloseJob;
using DALTAVO.View.CloseJob.Control;
using DALTAVO.ViewModel;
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
    public partial class PersonalJob : ContentPage
    {
        /// <summary>
        /// Sets up the main list page: numeric search keyboard, self-binding for IsRefreshing and
        /// GridRefresh, the first data load, a title that tracks the job count, and a tap handler
        /// on the scan button.
        /// </summary>
        public PersonalJob()
        {
            InitializeComponent();
            searchBar.Keyboard = Keyboard.Numeric;

            // The page binds to itself, so the pull-to-refresh state and command in XAML resolve
            // against IsRefreshing and GridRefresh below.
            BindingContext = this;
            // SetData is async void, so the constructor returns before the jobs arrive and the
            // list fills in later.
            SetData();
            // Clear and each Add each raise CollectionChanged, so the title passes through
            // intermediate counts and ends at the final total after a reload.
            Items.CollectionChanged += (s, e) => {Title = $"งานที่ได้รับมอบหมาย ({Items.Count})";};
            
            var tapGestureRecognizer = new TapGestureRecognizer();
            tapGestureRecognizer.Tapped += async (s,e) =>    
            {
                DALTAVO.Services.BarcodeService bc = new DALTAVO.Services.BarcodeService();
                string result = await bc.Scan(true);
                // A null scan result means nothing was read, so the current filter is left as it
                // is.
                if (result != null)
                {
                    Search(result);
                }
            };
            btnScan.GestureRecognizers.Add(tapGestureRecognizer);

        }
        /// <summary>
        /// Only loads the XAML: no numeric keyboard, no binding context, no data load and no scan
        /// handler, so the list stays empty unless Items is filled and bound elsewhere.
        /// </summary>
        public PersonalJob(bool ExternalCall)
        {
            InitializeComponent();
        }
        /// <summary>
        /// Pops this page and returns it, or returns null if PopAsync throws, so callers can pop
        /// without their own try/catch.
        /// </summary>
        public async Task<Page> DoPopAsync()
        {
            try
            {
                return await Navigation.PopAsync();
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// Routes a tapped job either straight to its detail page or to an action sheet of the
        /// steps allowed in its current state.
        /// </summary>
        async void ItemTapped(object sender, ItemTappedEventArgs e)
        {
            if (e.Item == null)
                return;

            JobListViewModel itemTapped = (JobListViewModel)e.Item;
            // A job with no urgency status, or one marked CLOSED in any letter case, gets no
            // actions and goes straight to detail.
            if(itemTapped.UrgencyStatus == null || itemTapped.UrgencyStatus.ToUpper() == "CLOSED")
            {
                GotoDetail(itemTapped);
            }
            else
            {
                List<string> menu = new List<string>();
                // IsCallComplete is compared with true, so a null value counts as not complete and
                // the job only offers contact and detail.
                if (itemTapped.IsCall && itemTapped.IsCallComplete == true)
                {
                    if (!itemTapped.IsCheckIn)
                    {
                        menu.Add("ติดต่อร้านค้า");
                        menu.Add("ยกเลิกการติดต่อร้านค้า");
                        menu.Add("บันทึกเวลาเริ่มงาน");
                        menu.Add("แสดงรายละเอียด");
                    }
                    else
                    {
                        // Example: call complete, checked in, not checked out gives cancel start
                        // time, record finish time, fill close data and show detail; once checked
                        // out, the first two become a single cancel-finish item.
                        if (!itemTapped.IsCheckOut)
                            menu.Add("ยกเลิกบันทึกเวลาเริ่มงาน");

                        if (!itemTapped.IsCheckOut)
                            menu.Add("บันทึกเวลาเสร็จงาน");
                        else
                            menu.Add("ยกเลิกบันทึกเวลาเสร็จงาน");
                        menu.Add("กรอกข้อมูลปิดงาน");
                        menu.Add("แสดงรายละเอียด");
                    }
                }
                else
                {
                    menu.Add("ติดต่อร้านค้า");
                    menu.Add("แสดงรายละเอียด");
                }

                // The worksheet link is added on top of every other menu, but only for jobs whose
                // IsSignature flag is set.
                if (itemTapped.IsSignature)
                    menu.Add("แสดงลิงค์ข้อมูล Worksheet");

                var actionMenu = menu.ToArray();

                // The sheet returns the chosen label text, or null if dismissed. The branches
                // below match on the same literals used to build the menu, so a label has to be
                // changed in both places.
                var choose = await this.DisplayActionSheet("", null, null, actionMenu);
                if (choose == "แสดงรายละเอียด")
                {
                    GotoDetail(itemTapped);
                }
                else if (choose == "ติดต่อร้านค้า")
                {
                    PreCall(itemTapped, choose);
                }
                else if (choose == "เปลี่ยนแปลงการโทร")
                {
                    PreCall(itemTapped, choose);
                }
                else if(choose == "ยกเลิกการติดต่อร้านค้า")
                {
                    // Cancelling the contact asks for confirmation first; the other actions either
                    // confirm on their own pages or run directly.
                    var confirm = await DisplayAlert("ยืนยัน", $"ต้องการยกเลิกการติดต่อร้านค้า", "ตกลง", "ยกเลิก");
                    if (confirm)
                        CancelCall(itemTapped, choose);
                }
                else if (choose == "บันทึกเวลาเริ่มงาน")
                {
                    CheckIn(itemTapped);
                }
                else if (choose == "ยกเลิกบันทึกเวลาเริ่มงาน")
                {
                    ClearCheckIn(itemTapped);
                }
                else if (choose == "บันทึกเวลาเสร็จงาน")
                {
                    CheckOut(itemTapped);
                }
                else if (choose == "ยกเลิกบันทึกเวลาเสร็จงาน")
                {
                    ClearCheckOut(itemTapped);
                }
                else if (choose == "กรอกข้อมูลปิดงาน")
                {
                    CloseJob(itemTapped);
                }
                else if (choose == "แสดงลิงค์ข้อมูล Worksheet")
                {
                    WorksheetInfo(itemTapped, choose);
                }

            }

            ((ListView)sender).SelectedItem = null;
        }

        /// <summary>
        /// Filters Items by job number or terminal id and shows the result, leaving Items itself
        /// untouched.
        /// </summary>
        private void Search(string str)
        {
            str = str.Trim();
            // Contains is an ordinal, case-sensitive substring test, so "123" matches job
            // "J-0123". An empty query matches every job and shows a full copy of Items. Null
            // fields count as empty strings.
            var result = Items.Where(x => (x.JobNo ?? string.Empty).Contains(str) || (x.TerminalId ?? string.Empty).Contains(str)).ToList();
            // The list now shows a separate copy, so a closed job is removed from both.
            listView.ItemsSource = new ObservableCollection<JobListViewModel>(result);
        }
        /// <summary>
        /// Reloads the assigned jobs from the service into Items and binds the list to Items, which
        /// also clears any search filter.
        /// </summary>
        private async void SetData()
        {
            using (var indicator = new WorkingIndicator())
            {
                indicator.Show("กำลังอ่านข้อมูลงานที่ได้รับมอบหมาย");

                CloseJobService cjS = new CloseJobService();
                ResponseServiceViewModel result = await cjS.ReadPersonalJob(App.Token);

                // A successful response is expected to carry a List of JobMobileModel; each one
                // becomes a JobListViewModel with the field names mapped across.
                if (result.Code == System.Net.HttpStatusCode.OK)
                {
                    var jobs = (result.Data as List<Model.CloseJob.JobMobileModel>).Select(x => new JobListViewModel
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
                        WithdrawStatus = x.WithdrawStatus,
                    });
                    // Items is cleared and refilled in place, not replaced. The CollectionChanged
                    // title handler and other code hold this same instance.
                    Items.Clear();
                    foreach (var item in jobs)
                    {
                        Items.Add(item);
                    }
                    // Rebinding to Items replaces any filtered copy that Search set, so a reload
                    // always shows every job.
                    listView.ItemsSource = Items;
                }
                else
                {
                    // On failure the error is shown and the page pops itself.
                    indicator.SetError(result.Message, TextAlignment.Center);
                    await DoPopAsync();
                }
            }
        }
        /// <summary>
        /// Master list of jobs, shared by search, the check-in and check-out handlers and the
        /// close-job events. Filtered views hold the same JobListViewModel instances, so a flag set
        /// here reaches whichever list is shown.
        /// </summary>
        public ObservableCollection<JobListViewModel> Items = new ObservableCollection<JobListViewModel>();
        /// <summary>
        /// Records the start time with the device location once the technician has confirmed the
        /// terminal id.
        /// </summary>
        private async void DoCheckIn(JobListViewModel job)
        {
            using (var indicator = new WorkingIndicator())
            {
                indicator.Show("กำลังบันทึกเวลาเริ่มงาน");

                // Read Location
                LocationService locationService = new LocationService();
                // The location is read before the service call because its latitude and longitude
                // go into the check-in request.
                var locationProvider = await locationService.GetLocationProvider();
                var location = await locationService.GetLocation(locationProvider);

                // Write Check IN
                CloseJobService closeJobService = new CloseJobService();
                // Requires OutboundRequestId to have a value. Success needs both HTTP OK and a
                // true Result in the MobileResultModel; either failure shows an error and leaves
                // IsCheckIn unchanged.
                ResponseServiceViewModel result = await closeJobService.WriteCheckIn(App.Token, job.OutboundRequestId.Value, location.Latitude, location.Longitude);
                if (result.Code == System.Net.HttpStatusCode.OK)
                {
                    Model.MobileResultModel rs = result.Data as Model.MobileResultModel;
                    if (rs.Result)
                    {
                        // The job is looked up in Items by OutboundRequestId instead of using the
                        // passed object, so nothing is set if the job is no longer in Items.
                        var jobItem = Items.Where(x => x.OutboundRequestId == job.OutboundRequestId).FirstOrDefault();
                        if (jobItem != null)
                            jobItem.IsCheckIn = true;

                        indicator.SetMessage(rs.Message);
                    }
                    else
                        indicator.SetError(rs.Message, TextAlignment.Center);
                    
                    
                }
                else
                    indicator.SetError(result.Message, TextAlignment.Center);
            }
        }
        /// <summary>
        /// Pushes a confirmation page that checks the job's terminal id. Only its OnConfirm event
        /// starts DoCheckIn; cancelling does nothing.
        /// </summary>
        private async void CheckIn(JobListViewModel job)
        {
            CloseJobConfirmationPage page = new CloseJobConfirmationPage(job.TerminalId, true, "Terminal Id ไม่ถูกต้อง กรุณาดูจากสลิปทดสอบและยืนยันอีกครั้ง");
            page.OnConfirm += (object sender, EventArgs args) =>
            {
                DoCheckIn(job);
            };
            page.OnCancel += (object sender, EventArgs args) =>
            {
            };
            await Navigation.PushAsync(page);  
        }
        /// <summary>
        /// If the job already has a finish time, asks for extra confirmation before removing its
        /// start time; otherwise removes it at once.
        /// </summary>
        private async void ClearCheckIn(JobListViewModel item)
        {
            if (item.IsCheckOut)
            {
                var conform = await DisplayAlert("ยืนยัน", $"มีรายการบันทึกเวลาเสร็จงานแล้ว ต้องการยกเลิกบันทึกการเข้าร้านค้าหรือไม่", "ตกลง", "ยกเลิก");
                if (conform)
                {
                    DoClearCheckIn(item);
                }
            }
            else
                DoClearCheckIn(item);
        }
        /// <summary>
        /// Deletes the check-in on the server and, when both HTTP status and Result succeed, clears
        /// IsCheckIn on the matching job in Items.
        /// </summary>
        private async void DoClearCheckIn(JobListViewModel item)
        {
            using (var indicator = new WorkingIndicator())
            {
                indicator.Show("กำลังยกเลิกการบันทึกเวลาเริ่มงาน");

                CloseJobService closeJobService = new CloseJobService();
                var result = await closeJobService.DeleteCheckIn(App.Token, item.OutboundRequestId);
                if (result.Code == System.Net.HttpStatusCode.OK)
                {
                    Model.MobileResultModel rs = result.Data as Model.MobileResultModel;
                    if(rs.Result)
                    {
                        var jobItem = Items.Where(x => x.OutboundRequestId == item.OutboundRequestId).FirstOrDefault();
                        jobItem.IsCheckIn = false;
                        indicator.SetMessage(result.Message);
                    }
                    else
                        indicator.SetError(rs.Message, TextAlignment.Center);
                }
                else
                    indicator.SetError(result.Message, TextAlignment.Center);
            }
        }
        /// <summary>
        /// Same confirmation flow as CheckIn, but with false as the second argument and a longer
        /// terminal-id warning that includes the entered id. Only confirmation triggers DoCheckOut.
        /// </summary>
        public async void CheckOut(JobListViewModel job)
        {
            CloseJobConfirmationPage page = new CloseJobConfirmationPage(job.TerminalId, false, "TID ที่ใส่ " + job.TerminalId + " ไม่ถูกต้อง กรุณาตรวจสอบอีกและใส่อีกครั้งหากคีย์ TID ไม่ตรงตามสลิป ***** ระวังข้อความนี้เตือนอีกนัยหนึ่ง คือคุณทำการ Initial ผิด TID ***** โปรดตรวจสอบให้ละเอียดอีกครั้ง");
            page.OnConfirm += (object sender, EventArgs args) =>
            {
                DoCheckOut(job);
            };
            await Navigation.PushAsync(page);
        }
        /// <summary>
        /// Records the finish time with no location and sets IsCheckOut on the matching job in
        /// Items when both HTTP status and Result succeed.
        /// </summary>
        public async void DoCheckOut(JobListViewModel job)
        {
            using (var indicator = new WorkingIndicator())
            {
                indicator.Show("กำลังบันทึกเวลาเสร็จงาน");

                // Write Check Out
                CloseJobService closeJobService = new CloseJobService();
                ResponseServiceViewModel result = await closeJobService.WriteCheckOut(App.Token, job.OutboundRequestId.Value);
                if (result.Code == System.Net.HttpStatusCode.OK)
                {
                    Model.MobileResultModel rs = result.Data as Model.MobileResultModel;
                    if (rs.Result)
                    {
                        var jobItem = Items.Where(x => x.OutboundRequestId == job.OutboundRequestId).FirstOrDefault();
                        if (jobItem != null)
                            jobItem.IsCheckOut = true;

                        indicator.SetMessage(result.Message);
                    }
                    else
                        indicator.SetError(result.Message, TextAlignment.Start);
                    
                }
                else
                    indicator.SetError(result.Message, TextAlignment.Center);
            }
        }
        /// <summary>
        /// Runs without a confirmation step; deletes the check-out on the server and clears
        /// IsCheckOut on success.
        /// </summary>
        private async void ClearCheckOut(JobListViewModel job)
        {
            using (var indicator = new WorkingIndicator())
            {
                indicator.Show("กำลังยกเลิกการบันทึกออกร้านค้า");

                CloseJobService closeJobService = new CloseJobService();
                var result = await closeJobService.DeleteCheckOut(App.Token, job.OutboundRequestId);
                if (result.Code == System.Net.HttpStatusCode.OK)
                {
                    Model.MobileResultModel rs = result.Data as Model.MobileResultModel;
                    if (rs.Result)
                    {
                        var jobItem = Items.Where(x => x.OutboundRequestId == job.OutboundRequestId).FirstOrDefault();
                        jobItem.IsCheckOut = false;
                        indicator.SetMessage(result.Message);
                    }
                    else
                        indicator.SetError(rs.Message, TextAlignment.Center);
                }
                else
                    indicator.SetError(result.Message, TextAlignment.Center);
            }
        }
        /// <summary>
        /// Loads the full job detail and opens the close-job flow for it, titled
        /// "JobNo-MerchantName".
        /// </summary>
        private async void CloseJob(JobListViewModel param)
        {
            var jobDetail = await GetJobDetail(param);
            // GetJobDetail returns null after showing its own error, so nothing is pushed in that
            // case.
            if (jobDetail != null)
            {
                CloseJobIndex closeJobIndex = new CloseJobIndex(jobDetail, param.Bank);
                closeJobIndex.Title = $"{param.JobNo}-{param.MerchantName}";
                // When the job is closed, the close-job page is popped and the job removed from
                // Items. It is also removed from the displayed list, which matters when a search
                // copy is shown.
                closeJobIndex.OnJobClosed += async (s, e) =>
                {
                    try
                    {
                        await DoPopAsync();
                    }
                    catch { }
                    Items.Remove(param);
                    (listView.ItemsSource as ObservableCollection<JobListViewModel>)?.Remove(param);
               };
                // A check-out done inside the close-job flow is written back to this job's
                // IsCheckOut, so the menu is right on return.
                closeJobIndex.OnCheckout += (s, e) =>
                {
                    var jobIndex = Items.IndexOf(param);
                    var jobSelected = Items.ElementAt(jobIndex);
                    jobSelected.IsCheckOut = true;
                };
                await Navigation.PushAsync(closeJobIndex, true);
            }
        }
        /// <summary>
        /// Loads the job detail and opens the call page, seeded with the last call reason. A save
        /// there reloads the whole list, because call state decides which menu items appear.
        /// </summary>
        private async void PreCall(JobListViewModel param,string title)
        {
            var jobDetail = await GetJobDetail(param);
            if (jobDetail != null)
            {
                PreOnsiteCall onsiteCall = new PreOnsiteCall(jobDetail);
                onsiteCall.Title = $"{title}-{param.JobNo} {param.MerchantName}";
                onsiteCall.LastCallReasonId = jobDetail.CallReasonId;
                onsiteCall.OnSave += (s, e) => {
                    SetData();
                };
                await Navigation.PushAsync(onsiteCall);
            }
        }
        /// <summary>
        /// Opens the cancel-call page for this job; success reloads the list through
        /// View_OnCancelSuccess.
        /// </summary>
        private async void CancelCall(JobListViewModel param, string title)
        {
            CancelCallView cancelCall = new CancelCallView(param.OutboundRequestId.Value);
            cancelCall.Title = title;
            cancelCall.OnCancelSuccess += View_OnCancelSuccess;
            await Navigation.PushAsync(cancelCall);
        }
        /// <summary>
        /// Shows the worksheet preview modally, so it is closed with a modal pop, not PopAsync.
        /// </summary>
        public async void WorksheetInfo(JobListViewModel param, string title)
        {
            DALTAVO.View.CloseJob.ProcessStep.PreviewWorksheet view = new DALTAVO.View.CloseJob.ProcessStep.PreviewWorksheet(param.OutboundRequestId.Value);
            view.Title = title;
            await Navigation.PushModalAsync(view);

        }
        /// <summary>
        /// Reloads all jobs after a call is cancelled, since IsCall and IsCallComplete change the
        /// menu.
        /// </summary>
        private void View_OnCancelSuccess(object sender, EventArgs e)
        {
            SetData();
        }
        private async void GotoDetail(JobListViewModel jobListViewModel)
        {
            JobDetailPage page = new JobDetailPage(jobListViewModel.OutboundRequestId.Value);
            await Navigation.PushAsync(page);
        }
        /// <summary>
        /// Fetches one job by OutboundRequestId and maps it to the detail view model used by the
        /// close-job and call pages; returns null on failure.
        /// </summary>
        public async Task<JobDetailViewModel> GetJobDetail(JobListViewModel jobListViewModel)
        {
            using (var indicator = new WorkingIndicator())
            {
                indicator.Show("กำลังอ่านข้อมูลงาน");
                CloseJobService cjS = new CloseJobService();
                ResponseServiceViewModel result = await cjS.ReadJobByOutboundRequestId(App.Token, jobListViewModel.OutboundRequestId.Value);
                if (result.Code == System.Net.HttpStatusCode.OK)
                {
                    Model.CloseJob.JobModel job = result.Data as Model.CloseJob.JobModel;
                    // Two fields are built, not copied: MerchantAddress2 joins district and
                    // province with a space, and MerchantLocation joins latitude and longitude
                    // with a comma, e.g. 13.7 and 100.5 become "13.7,100.5".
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
                        TerminalIP = job.TerminalIP,
                        TerminalSubnet = job.TerminalSubnet,
                        TerminalGateway = job.TerminalGateway,
                        IPInit = job.IPInit,
                        PortInit = job.PortInit,
                        IPServer = job.IPServer,
                        PortServer = job.PortServer,
                        SIMProvider = job.SIMProvider,
                        SIMNumber = job.SIMNumber,
                        SIMSerial = job.SIMSerial,
                        TypeOfServiceFee = job.TypeOfServiceFee,
                        MerchantContact = job.Coordinator,
                        MerchantContactPhone = job.ContactPhone,
                        SpecialRemark = job.Reason,
                        HeaderLine1 = job.HeaderSlipLine1,
                        HeaderLine2 = job.HeaderSlipLine2,
                        HeaderLine3 = job.HeaderSlipLine3,
                        IsCall = job.IsCall,
                        IsCheckIn = job.IsCheckIn,
                        JobType = job.JobType,
                        UsedItem = job.DeliveryItems,
                        OldItem = job.OldItems,
                        ReturnItem = job.ReturnItems,
                        KCIResult = job.KciResult,
                        ActionDateTime = job.ActionDateTime,
                        FinishDateTime = job.FinishDateTime
                    };

                }
                else
                {
                    // The error is shown on the indicator and null is returned; callers check for
                    // null before going on.
                    indicator.SetError(result.Message, TextAlignment.Center);
                    return null;
                }
                
            }
        }

        /// <summary>
        /// Searching from the keyboard button uses the bar's text, with null treated as an empty
        /// query that shows all jobs.
        /// </summary>
        private void SearchBar_SearchButtonPressed(object sender, EventArgs e)
        {
            var searchBar = sender as SearchBar;
            Search(searchBar.Text ?? string.Empty);
        }
        /// <summary>
        /// Filters on every keystroke, so the list follows the text as it is typed.
        /// </summary>
        private void SearchBar_TextChanged(object sender, TextChangedEventArgs e)
        {
            Search(e.NewTextValue);
        }

        /// <summary>
        /// Backing field for the pull-to-refresh state bound from XAML.
        /// </summary>
        private bool _isRefreshing = false;
        public bool IsRefreshing
        {
            get { return _isRefreshing; }
            set
            {
                _isRefreshing = value;
                // Raises PropertyChanged so the bound list view starts or stops its refresh
                // indicator.
                OnPropertyChanged(nameof(IsRefreshing));
            }
        }
        /// <summary>
        /// Pull-to-refresh command; each get returns a new Command. It sets IsRefreshing, starts
        /// SetData, which is async void and not awaited, then clears IsRefreshing.
        /// </summary>
        public ICommand GridRefresh
        {
            get
            {
                return new Command((async) =>
                {
                    IsRefreshing = true;
                    SetData();
                    IsRefreshing = false;
                });
            }
        }
    }
}
