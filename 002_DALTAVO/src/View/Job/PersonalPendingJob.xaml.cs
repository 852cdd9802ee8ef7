/*
 * Shows the signed-in user's pending jobs and lets them search, view and close them. SetData loads
 * jobs from CloseJobService using App.Token and fills Items, which the list view shows and whose
 * count is kept in the page title. Search filters Items into a separate collection and leaves
 * Items whole. A tap opens the detail page or an action sheet. Closing a job pushes CloseJobIndex,
 * whose events later remove the job or mark it checked out.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DALTAVO.Services;
using DALTAVO.ViewModel.CloseJob;
using DALTAVO.Helper.UI;
using System.Collections.ObjectModel;
using DALTAVO.ViewModel;
using DALTAVO.View.CloseJob;
using DALTAVO.View.CloseJob.ProcessStep;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DALTAVO.View.Job
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PersonalPendingJob : ContentPage
    {
        bool _isRefreshing = false;

        /// <summary>
        /// The setter raises change notification, so a bound refresh indicator follows the flag.
        /// </summary>
        public bool IsRefreshing
        {
            get { return _isRefreshing; }
            set
            {
                _isRefreshing = value;
                OnPropertyChanged(nameof(IsRefreshing));
            }
        }

        /// <summary>
        /// Each read builds a new Command that sets IsRefreshing, reloads through SetData, then
        /// clears the flag.
        /// </summary>
        public Command GridRefresh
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
        #region "Keyword"
        /// <summary>
        /// The full loaded job list; Search always filters from here, so narrowing the view never
        /// drops rows.
        /// </summary>
        public ObservableCollection<JobListViewModel> Items = new ObservableCollection<JobListViewModel>();

        #endregion
        public PersonalPendingJob()
        {
            InitializeComponent();
            // Search matches only JobNo and TerminalId, hence the numeric keyboard.
            searchBar.Keyboard = Keyboard.Numeric;

            this.BindingContext = this;
            SetData();
            // Clear, Add and Remove all fire this, so after a reload of three jobs the title ends
            // in "(3)".
            this.Items.CollectionChanged += (s, e) =>
            {
                this.Title = $"งานติดปัญหา ({Items.Count})";
            };
        }

        private async void SetData()
        {
            // The using scope spans both branches, so the indicator is disposed after success or
            // error.
            using (var indicator = new WorkingIndicator())
            {
                indicator.Show("กำลังอ่านข้อมูลงานที่ได้รับมอบหมาย");
                var cjs = new CloseJobService();
                var response = await cjs.ReadPersonalPendingJob(App.Token);
                // Any code other than 200 shows the service message and leaves the page.
                if ((int)response.Code == 200)
                {
                    //CollectionToObjcollection
                    var result = (response.Data as List<DALTAVO.Model.CloseJob.JobMobileModel>).Select(x => new JobListViewModel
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
                        Remark = x.Remark
                    });
                    // Clearing first makes a refresh replace the list instead of appending to it.
                    Items.Clear();
                    foreach (var item in result)
                    {
                        Items.Add(item);
                    }
                    // Pointing back at Items drops any filter Search had applied.
                    listView.ItemsSource = Items;
                }
                else
                {
                    indicator.SetError(response.Message, Xamarin.Forms.TextAlignment.Center);
                    await DoPopAsync();
                }
            }
        }

        private void Search(string str)
        {
            // Null becomes empty, and an empty string is contained in every value, so a blank
            // search lists every job.
            str = (str ?? string.Empty).Trim();
            // The match is case-sensitive; "123" keeps a job with JobNo "J1234" or TerminalId
            // "T0123".
            var re = Items.Where(x => (x.JobNo ?? string.Empty).Contains(str) || (x.TerminalId ?? string.Empty).Contains(str)).ToList();
            listView.ItemsSource = new ObservableCollection<JobListViewModel>(re);
        }

        /// <summary>
        /// A failed pop is swallowed and yields null.
        /// </summary>
        public async Task<Xamarin.Forms.Page> DoPopAsync()
        {
            try
            {
                return await Navigation.PopAsync();
            }
            catch (Exception)
            {
                return null;
            }
        }

        private async void GotoDetail(JobListViewModel jobListViewModel)
        {
            // OutboundRequestId must have a value here.
            var joblist = new DALTAVO.View.CloseJob.JobDetailPage(jobListViewModel.OutboundRequestId.Value);
            await this.Navigation.PushAsync(joblist);
        }

        private async void CloseJob(JobListViewModel param)
        {
            // A PersonalJob instance is created only to fetch the job detail; a null result means
            // no page is pushed.
            var personalJob = new DALTAVO.View.Job.PersonalJob(true);
            var JobDetail = await personalJob.GetJobDetail(param);
            if (JobDetail != null)
            {
                CloseJobIndex closeJobIndex = new CloseJobIndex(JobDetail, param.Bank)
                {
                    Title = $"{param.JobNo}-{param.MerchantName}"
                };
                // After popping, the job is removed from Items and from the list's collection;
                // when that collection is Items itself, the second Remove finds nothing.
                closeJobIndex.OnJobClosed += async (s, e) =>
                {
                    try
                    {
                        await this.DoPopAsync();
                    }
                    catch
                    {
                    }
                    Items.Remove(param);
                    (listView.ItemsSource as ObservableCollection<JobListViewModel>)?.Remove(param);

                };
                // The job is found by reference in Items and flagged checked out, so the list
                // reflects the checkout.
                closeJobIndex.OnCheckout += (s, e) =>
                {
                    int index = Items.IndexOf(param);
                    Items.ElementAt(index).IsCheckOut = true;
                };
                await this.Navigation.PushAsync(closeJobIndex, true);
            }

        }

        /// <summary>
        /// Opens the worksheet preview modally, titled with the caller's text.
        /// </summary>
        public async void WorksheetInfo(JobListViewModel param, string title)
        {
            var precheckout = new PreviewWorksheet(param.OutboundRequestId.Value)
            {
                Title = title
            };
            await this.Navigation.PushModalAsync(precheckout);
        }


        #region "Handle Event"

        private async void listView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            if (e.Item == null) return;

            var item = (JobListViewModel)e.Item;

            // ToUpper makes the "CLOSED" check case-insensitive; such jobs, or ones with no
            // urgency status, go straight to details.
            if (item.UrgencyStatus == null || item.UrgencyStatus.ToUpper() == "CLOSED")
            {
                GotoDetail(item);
            }
            else
            {
                List<string> urg = new List<string>() {
                    "แสดงรายละเอียด",
                    "กรอกข้อมูลปิดงาน"
                };
                // The worksheet option is offered only for jobs that have a signature.
                if (item.IsSignature)
                {
                    urg.Add("แสดงลิงค์ข้อมูล Worksheet");
                }
                string[] arrUrg = urg.ToArray();
                // The sheet has no title, cancel or destroy button; it returns the chosen label,
                // and a dismissal falls to the default case.
                var action = await DisplayActionSheet("", null, null, arrUrg);
                switch (action)
                {
                    case "แสดงรายละเอียด":
                        GotoDetail(item);
                        break;
                    case "กรอกข้อมูลปิดงาน":
                        this.CloseJob(item);
                        break;
                    case "แสดงลิงค์ข้อมูล Worksheet":
                        this.WorksheetInfo(item, action);
                        break;
                    default: break;
                }
            }
            //reset items
            ((ListView)sender).SelectedItem = null;
        }

        private void SearchBar_SearchButtonPressed(object sender, System.EventArgs e)
        {
            // Both handlers send the current text to Search, so the list filters on every
            // keystroke as well as on the search button.
            var searchBar = sender as SearchBar;
            Search(searchBar.Text);
        }

        private void SearchBar_TextChanged(object sender, TextChangedEventArgs e)
        {
            Search(e.NewTextValue);
        }

        #endregion
    }
}
