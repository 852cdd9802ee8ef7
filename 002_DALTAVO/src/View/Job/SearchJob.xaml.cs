/*
 * A job search page: pressing search sends the numeric search bar text, with App.Token, to
 * CloseJobService and turns each returned JobMobileSearchModel into a JobListViewModel in the
 * observable Items collection shown by the list view. Items is the shared state for the whole
 * page, and its change handler keeps the page title showing the current count. Tapping a row opens
 * an action sheet whose choices depend on the job's assignment and App.IsSysAdmin, then opens the
 * detail page, takes the job, or pushes the close-job page. A job that is taken or closed is
 * removed from Items.
 */
using DALTAVO.Extensions;
using DALTAVO.Helper;
using DALTAVO.Helper.UI;
using DALTAVO.Models;
using DALTAVO.Services;
using DALTAVO.ViewModel;
using DALTAVO.ViewModel.CloseJob;
using Plugin.DeviceOrientation;
using Plugin.DeviceOrientation.Abstractions;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DALTAVO.View.Job
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SearchJob : ContentPage
    {
        public string CurrentUser { get; set; }

        public SearchJob()
        {
            InitializeComponent();
            searchBar.Keyboard = Keyboard.Numeric;
            // XAML bindings on this page resolve against the page's own members.
            this.BindingContext = this;
            // Fires on every add, remove or clear, so one search that returns three jobs sets the
            // title four times: once for Clear and once per Add, ending at a count of 3. The field
            // initializer has already run, so Items is not null here.
            Items.CollectionChanged += (s, e) =>
            {
                this.Title = $"ค้นหา/งานอื่นๆ ({this.Items.Count})";
            };

        }

        async void SetData()
        {
            // The indicator lives only for this block and is disposed once the response, or the
            // message or error set on it, has been handled.
            using (WorkingIndicator indicator = new WorkingIndicator())
            {
                indicator.Show("กำลังค้นหาข้อมูลงาน");
                var _api = new CloseJobService();

                var queryText = this.searchBar.Text;

                var response = await _api.ReadJobByIdOrTerminal<JobMobileSearchModel>(App.Token, queryText);

                if (response.Code == System.Net.HttpStatusCode.OK)
                {
                    var data = response.Data as List<JobMobileSearchModel>;
                    if (data.Count > 0)
                    {
                        var jobItems = data.Select(x => new JobListViewModel()
                        {
                            OutboundRequestId = x.OutboundRequestId,
                            Bank = x.Bank,
                            CommitDate = x.AppointmentDate,
                            Detail = x.JobDetail,
                            JobNo = x.JobNo,
                            MerchantName = x.MerchantName,
                            TerminalId = x.TID,
                            JobStatus = x.JobStatus,
                            UrgencyStatus = x.UrgencyStatus,
                            IsCall = x.IsCall,
                            IsCheckIn = x.IsCheckIn,
                            IsSignature = x.IsSignature,
                            JobType = x.JobType,
                            IsAssign = x.IsAssign,
                            TechnicialContactId = x.TechnicialContactId,
                            TechnicialName = x.TechnicialName,
                            WithdrawStatus = x.WithdrawStatus
                        });

                        // Clearing happens only when results arrive, so a search that finds
                        // nothing leaves the previous results on screen beside the not-found
                        // message.
                        Items.Clear();
                        foreach (var item in jobItems)
                        {
                            Items.Add(item);
                        }

                        listView.ItemsSource = Items;

                    }
                    else
                    {
                        indicator.SetMessage("ไม่พบงานที่ค้นหา");
                    }

                }
                else
                {
                    indicator.SetError(response.Message, TextAlignment.Center);
                }
            }
        }
        public ObservableCollection<JobListViewModel> Items = new ObservableCollection<JobListViewModel>();

        void ViewCell_BindingContextChanged(object sender, EventArgs e)
        {

        }

        async void listView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            if (e.Item == null)
                return;

            var selectedItem = (JobListViewModel)e.Item;

            // An unassigned job seen by a sys admin gets three choices: take, details and close.
            // An assigned job seen by anyone else gets only details.
            List<string> actions = new List<string>();
            if (!selectedItem.IsAssign)
                actions.Add("รับงาน");

            actions.Add("แสดงรายละเอียด");

            if (App.IsSysAdmin)
            {
                actions.Add("ปิดงาน");
            }

            var action = actions.ToArray();


            // The returned label is compared with the exact strings added above, so any other
            // value, such as a dismissed sheet, does nothing.
            var result = await this.DisplayActionSheet("", null, null, action);

            if (result == "แสดงรายละเอียด")
            {
                GotoDetail(selectedItem);
            }
            else if (result == "รับงาน")
            {
                TakeJob(selectedItem);
            }

            // The labels differ, so at most one of these branches runs even though this is a
            // separate if.
            if (result == "ปิดงาน")
            {
                this.CloseJob(selectedItem);
            }
        }

        public async Task<Page> DoPopAsync()
        {
            try
            {
                // Any exception from popping is swallowed, and the caller then gets null instead
                // of the popped page.
                return await Navigation.PopAsync();
            }
            catch (Exception)
            {
                return null;
            }
        }

        public async void CloseJob(JobListViewModel param)
        {
            PersonalJob vm = new PersonalJob(true);
            // When no job detail comes back, nothing is pushed.
            var view = await vm.GetJobDetail(param);
            if (view != null)
            {
                var closejob = new CloseJob.CloseJobIndex(view, param.Bank)
                {
                    Title = $"{param.JobNo}-{param.MerchantName}"
                };

                // After the close page reports a closed job, it is popped and the tapped instance
                // is removed from Items by reference. This updates the title count.
                closejob.OnJobClosed += async (s, e) =>
                {
                    try
                    {
                        await DoPopAsync();
                    }
                    catch { }

                    Items.Remove(param);

                };

                await Navigation.PushAsync(closejob);
            }

        }
        private void searchBar_SearchButtonPressed(object sender, EventArgs e)
        {
            SetData();
        }
        private async void GotoDetail(JobListViewModel jobListViewModel)
        {
            // Requires OutboundRequestId to hold a value.
            var vm = new CloseJob.JobDetailPage(jobListViewModel.OutboundRequestId.Value);
            await Navigation.PushAsync(vm);

        }
        private async void TakeJob(JobListViewModel job)
        {
            var vm = new OrganizationJob(true);
            var result = await vm.TakeJob(job);
            if (result)
            {
                // Matches by OutboundRequestId rather than by reference, then marks the job
                // assigned before removing it from the list.
                var item = Items.Where(x => x.OutboundRequestId == job.OutboundRequestId).FirstOrDefault();
                if (item != null)
                {
                    item.IsAssign = true;
                    Items.Remove(item);
                    // Only clears the search text; no new search is run, so the remaining results
                    // stay listed.
                    ResetSearch();
                }
            }
        }

        private void ResetSearch()
        {
            searchBar.Text = "";
        }
    }
}
