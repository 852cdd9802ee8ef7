/*
 * Loads the technician's closed-job history from CloseJobService using App.Token, both when the
 * page is built and on refresh, and maps each record into a JobListViewModel held in Items and
 * shown in listView. Typing or searching filters Items into a separate collection without changing
 * Items. Tapping a row opens an action sheet that leads to an upload page, a detail page or a
 * modal worksheet preview. Every one of these needs the job's OutboundRequestId. A failed read
 * shows the error message and pops the page.
 */
using DALTAVO.Helper;
using DALTAVO.Services;
using DALTAVO.View.CloseJob.ProcessStep;
using DALTAVO.ViewModel;
using DALTAVO.ViewModel.CloseJob;
using Plugin.Share;
using Plugin.Share.Abstractions;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DALTAVO.View.CloseJob
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ClsoedJobHistory : ContentPage
    {
        #region Binding
        private bool _isRefreshing;
        /// <summary>
        /// Raises a change notification on each set so that a bound refresh indicator follows this
        /// value.
        /// </summary>
        public bool GridRefreshing
        {
            get { return _isRefreshing; }
            set
            {
                _isRefreshing = value;
                OnPropertyChanged("GridRefreshing");
            }
        }

        #endregion
        /// <summary>
        /// Keeps the full list from the last successful load, so every search filters this list and
        /// not a previous search result.
        /// </summary>
        public ObservableCollection<JobListViewModel> Items = new ObservableCollection<JobListViewModel>();
        public ClsoedJobHistory()
        {
            InitializeComponent();
            // SetData is async void, so the constructor returns before the data arrives and the
            // list fills in later.
            SetData();
        }

        /// <summary>
        /// Any exception from PopAsync is swallowed and yields null instead, so callers never see a
        /// navigation failure.
        /// </summary>
        public async Task<Page> DoPopAsync()
        {
            Page page;
            try
            {
                page = await this.Navigation.PopAsync();
            }
            catch
            {
                page = null;
            }
            return page;
        }

        #region Command
        public ICommand GridRefresh
        {
            get
            {
                // SetData is not awaited, so GridRefreshing turns false as soon as SetData reaches
                // its first await, not when loading ends.
                return new Command((async) =>
                 {
                     GridRefreshing = true;
                     SetData();
                     GridRefreshing = false;

                 });
            }
        }
        #endregion
        private async void SetData()
        {
            // Disposing the indicator at the end of the using block closes it after either the
            // load or the error-and-pop path.
            using (var indicator = new Helper.UI.WorkingIndicator())
            {
                indicator.Show($"กำลังอ่านข้อมูลประวัติการปิดงาน");
                var service = new CloseJobService();
                var data = await service.ReadJobClosed(App.Token);
                // Only code 200 counts as success; any other code takes the error branch.
                if ((int)data.Code == 200)
                {
                    var model = (data.Data as List<Model.CloseJob.JobMobileModel>).Select(x => new JobListViewModel()
                    {
                        OutboundRequestId = x.OutboundRequestId,
                        Bank = x.Bank,
                        CommitDate = x.AppointmentDate,
                        Detail = x.JobDetail,
                        JobNo = x.JobNo,
                        MerchantName = x.MerchantName,
                        TerminalId = x.TID,
                        UrgencyStatus = x.UrgencyStatus,
                        JobStatus = x.JobStatus,
                        JobType = x.JobType,
                        TypeOfServiceFee = x.TypeOfServiceFee,
                        TechnicialName = x.TechnicialName,
                        WithdrawStatus = x.WithdrawStatus

                    });
                    // Items is refilled in place, and ItemsSource is set again afterwards, so a
                    // list left filtered by an earlier search shows the full data again.
                    Items.Clear();
                    foreach (var item in model)
                    {
                        Items.Add(item);
                    }
                    listView.ItemsSource = Items;

                }
                else
                {
                    // Shows the service message and then leaves the page, because there is nothing
                    // to list.
                    indicator.SetError(data.Message, TextAlignment.Center);
                    await DoPopAsync();
                }

            }
        }

        private void Search(string str)
        {
            str = (str ?? string.Empty).Trim();
            // An empty or whitespace keyword matches every job, since Contains with an empty
            // string is true. The match is case-sensitive, and a null JobNo or TerminalId counts as empty.
            var result = Items.Where(x => (x.JobNo ?? string.Empty).Contains(str) || (x.TerminalId ?? string.Empty).Contains(str)).ToList();
            listView.ItemsSource = new ObservableCollection<JobListViewModel>(result);

        }

        private void searchBar_SearchButtonPressed(object sender, EventArgs e)
        {
            var keyword = sender as SearchBar;
            Search(keyword.Text);
        }

        private void searchBar_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Filters on every keystroke, so clearing the box restores the full list.
            Search(e.NewTextValue);
        }

        private async void listView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            if (e.Item == null)
            {
                return;
            }

            var model = (JobListViewModel)e.Item;
            var actionList = new List<string>()
            {
                "Upload Worksheet",
                "แสดงรายละเอียด",
                "แสดงลิงค์ข้อมูล Worksheet",
            }.ToArray();
            // There is no cancel or destroy button, and dismissing the sheet returns a value that
            // matches none of the three choices, so nothing happens.
            var selected = await DisplayActionSheet(string.Empty, null, null, actionList);

            if (selected == actionList[0])
            {
                // Upload is skipped when there is no OutboundRequestId, and so are the detail and
                // preview actions.
                if (model.OutboundRequestId != null)
                {
                    var page = new UploadWorksheet(model.OutboundRequestId.Value) { Title = "Upload Worksheet" };
                    await Navigation.PushAsync(page);
                }

            }

            else if (selected == actionList[1])
            {
                GotoDetail(model);

            }

            else if (selected == actionList[2])
            {
                // The tapped option's text is passed on and becomes the preview page's title.
                WorksheetInfo(model, selected);
            }


        }

        private async void GotoDetail(JobListViewModel jobListViewModel)
        {
            // A job with no OutboundRequestId opens nothing.
            if (jobListViewModel.OutboundRequestId == null) return;
            var page = new JobDetailPage(jobListViewModel.OutboundRequestId.Value);
            await Navigation.PushAsync(page);
        }

        public async void WorksheetInfo(JobListViewModel param, string title)
        {
            if (param.OutboundRequestId == null) return;
            var page = new DALTAVO.View.CloseJob.ProcessStep.PreviewWorksheet(param.OutboundRequestId.Value) { Title = title };
            // Unlike the upload and detail pages, the preview is pushed modally.
            await Navigation.PushModalAsync(page);
        }
    }
}
