/*
 * Shows the history of assigned jobs in a list that supports search, pull-to-refresh and tapping
 * through to details. On first appearance it fetches jobs from CloseJobService with the app token,
 * maps each into a JobListViewModel, and fills Items. Items backs the list and drives the page
 * title's count. A search shows filtered copies of Items without changing it. A failed fetch shows
 * the error and pops the page.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Input;
using DALTAVO.Helper.UI;
using DALTAVO.Model.CloseJob;
using DALTAVO.Services;
using DALTAVO.ViewModel;
using DALTAVO.ViewModel.CloseJob;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DALTAVO.View.Job
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class AssignHistory : ContentPage
    {
        private bool _isRefreshing;
        /// <summary>
        /// Raises a property change so that bindings against this page see the new refresh state.
        /// </summary>
        public new bool IsRefreshing
        {
            get => _isRefreshing;
            set
            {
                _isRefreshing = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Guards against reloading each time the page reappears, for example after returning from
        /// the detail page.
        /// </summary>
        private bool isSet;

        public ObservableCollection<JobListViewModel> Items = new ObservableCollection<JobListViewModel>();
        public AssignHistory()
        {
            InitializeComponent();
            // The page is its own binding context, so XAML bindings resolve to IsRefreshing and
            // GridRefresh here.
            BindingContext = this;
            Items.CollectionChanged += Items_CollectionChanged;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            if (!isSet)
            {
                isSet = true;
                SetData();
            }
        }

        /// <summary>
        /// Swallows any navigation exception and returns null, so callers never see a failed pop.
        /// </summary>
        public new async Task<Page> DoPopAsync()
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

        public ICommand GridRefresh
        {
            get
            {
                // A new Command is built on every read of this property.
                return new Command(async => 
                {
                    IsRefreshing = true;
                    SetData();
                    IsRefreshing = false;
                });
            }
        }

        private void Search(string str)
        {
            str = (str ?? string.Empty).Trim();
            // Ordinal, case-sensitive substring match; a null JobNo or TerminalId counts as empty.
            var result = Items.Where(x => (x.JobNo ?? string.Empty).Contains(str) || (x.TerminalId ?? string.Empty).Contains(str)).ToList();
            // Only the list's source is replaced, so Items keeps the full set and the title count
            // is unchanged. An empty search string matches every item, because Contains("") is
            // true.
            listView.ItemsSource = new ObservableCollection<JobListViewModel>(result);
        }

        private async void SetData()
        {
            using (WorkingIndicator indicator = new WorkingIndicator())
            {
                indicator.Show("กำลังอ่านข้อมูลประวัติการมอบหมายงาน");

                var c = new CloseJobService();
                var rest = await c.ReadAssignJob(App.Token);
                if ((int)rest.Code == 200)
                {
                    // Only the listed fields are copied from each JobMobileModel. For example, TID
                    // becomes TerminalId and AppointmentDate becomes CommitDate.
                    var q = (rest.Data as List<JobMobileModel>)
                        .Select(x => new JobListViewModel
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

                    // Clearing and then adding one item at a time raises CollectionChanged on each
                    // call, so the title count updates as items arrive.
                    Items.Clear();
                    foreach (var item in q)
                    {
                        Items.Add(item);
                    }

                    // Resetting the source to Items drops any active search filter after a reload.
                    listView.ItemsSource = Items;
                }
                else
                {
                    // The error is shown through the indicator before the page is popped.
                    indicator.SetError(rest.Message, TextAlignment.Center);
                    await DoPopAsync();
                }
            }
        }

        private async void GotoDetail(JobListViewModel jobListViewModel)
        {
            var popup = new DALTAVO.View.CloseJob.JobDetailPage(jobListViewModel.OutboundRequestId.Value);
            await Navigation.PushAsync(popup);
        }

        private void Items_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            Title = $"ประวัติการมอบหมาย ({Items.Count})";
        }

        private void searchBar_SearchButtonPressed(object sender, EventArgs e)
        {
            var sb = sender as SearchBar;
            Search(sb.Text);
        }

        private void searchBar_TextChanged(object sender, TextChangedEventArgs e)
        {
            Search(e.NewTextValue);
        }

        private void listView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // A null tapped item is ignored.
            if (e.Item == null)
                return;

            var toe = (JobListViewModel)e.Item;
            GotoDetail(toe);
        }
    }
}
