/*
 * Shows the jobs of the user's organization in a searchable list and lets the user open a job's
 * detail page or assign it to a technician. SetData loads jobs from CloseJobService into Items,
 * and Items is bound to listView. Search replaces the list's source with a filtered copy, so later
 * changes to Items stay hidden until Search runs again. Each change to Items rewrites the page
 * title with the current job count. After an assignment the job is removed from Items and the
 * search is reset so the shown list matches.
 */
using DALTAVO.Convertibility;
using DALTAVO.CommonLibrary.Network;
using DALTAVO.Helper.UI;
using DALTAVO.Model.CloseJob;
using DALTAVO.Model.Location;
using DALTAVO.Services;
using DALTAVO.ViewModel;
using DALTAVO.ViewModel.CloseJob;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DALTAVO.View.Job
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OrganizationJob : ContentPage
    {
        bool _isRefreshing;
        public bool IsRefreshing
        {
            get
            {
                return _isRefreshing;
            }
            set
            {
                _isRefreshing = value;
                OnPropertyChanged(nameof(IsRefreshing));
            }
        }

        /// <summary>
        /// Each read of this property returns a new Command. IsRefreshing is set around the call to
        /// SetData to drive the list's pull-to-refresh spinner.
        /// </summary>
        public System.Windows.Input.ICommand GridRefresh
        {
            get
            {
                return new Command(
                (async) =>
                {
                    IsRefreshing = true;
                    SetData();
                    IsRefreshing = false;
                });
            }
        }
        /// <summary>
        /// This is the full job set that Search filters. Changes to it update the title through
        /// Items_CollectionChanged.
        /// </summary>
        public ObservableCollection<JobListViewModel> Items = new ObservableCollection<JobListViewModel>();
        public OrganizationJob()
        {
            InitializeComponent();
            BindingContext=this;
            // Search matches job and terminal numbers, so the search bar opens a numeric keyboard.
            searchBar.Keyboard = Keyboard.Numeric;
            listView.ItemAppearing += ListView_ItemAppearing;
            SetData();
            Items.CollectionChanged += Items_CollectionChanged;
        }

        /// <summary>
        /// Returns null instead of throwing when the pop fails, so callers such as the error path
        /// in SetData can call it without a try block.
        /// </summary>
        public async System.Threading.Tasks.Task<Page> DoPopAsync()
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

        private void Items_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            Title = $"งานของโหนด ({Items.Count})";
        }

        /// <summary>
        /// Builds only the XAML. It sets no binding context, loads no data and attaches no
        /// handlers, so the list stays empty unless the caller fills it.
        /// </summary>
        public OrganizationJob(bool externalCall)
        {
            InitializeComponent();
        }

        void ListView_ItemAppearing(System.Object sender, ItemVisibilityEventArgs e)
        {
            try
            {
                var test = e.Item;
                var test2 = Items[Items.Count - 1];
            }
            catch
            {
            }
        }

        async void listView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            if (e.Item == null)
                return;

            var item = (e.Item as JobListViewModel);
            // Jobs with no urgency status, or whose status is "CLOSED" in any letter case, go
            // straight to the detail page. This early return skips clearing the list selection at
            // the end of the method.
            if (item.UrgencyStatus == null || item.UrgencyStatus.ToUpper() == "CLOSED")
            {

                GotoDetail(item);
                return;
            }

            var actiontohandle = new List<string>();

            // An already assigned job offers only the detail option. An unassigned job also offers
            // assignment.
            if (item.IsAssign)
            {
                actiontohandle.Add("แสดงรายละเอียด");
            }
            else
            {
                actiontohandle.Add("มอบหมายงาน");
                actiontohandle.Add("แสดงรายละเอียด");
            }

            // No cancel or destruction button is passed. If the sheet is dismissed, the result
            // matches neither branch and only the selection is cleared.
            var action = await DisplayActionSheet("", null, null, actiontohandle.ToArray());

            if (action == "แสดงรายละเอียด")
            {
                GotoDetail(item);
            }
            else if (action == "มอบหมายงาน")
            {
                var job = item;
                var techList = new List<TechnicialModel>();
                using (var service = new CloseJobService())
                {
                    var indicator = new WorkingIndicator();

                    indicator.Show("กำลังดึงข้อมูลช่าง");
                    HttpClientResult _assignHttpResult = await service.ReadOrganizeTechnicial<TechnicialModel>(App.Token);

                    // If the technician request fails, techList stays empty and the sheet that
                    // follows shows no names.
                    if (_assignHttpResult.IsSuccessStatusCode)
                    {
                        techList = await _assignHttpResult.Parse<List<TechnicialModel>>();
                    }
                    indicator.Hide();
                    var techNameList = new List<string>();
                    foreach (var tech in techList)
                    {
                        techNameList.Add(tech.TechnicialName);
                    }
                    
                    var selectedTech = await DisplayActionSheet("ช่างในแผนก", null, null, techNameList.ToArray());
                    // An empty result means no technician was chosen, so nothing is written.
                    if(!String.IsNullOrEmpty(selectedTech))
                    {
                        var isConfirmed = await DisplayAlert("ยืนยัน", $"ยืนยันมอบหมาย {item.JobHeader} ให้ {selectedTech}", "ตกลง", "ยกเลิก");
                        if(isConfirmed)
                        {
                            // The technician is found again by display name. If two technicians
                            // share a name, FirstOrDefault picks the first one in the list.
                            var techModel = techList.Where(x => x.TechnicialName == selectedTech).FirstOrDefault();
                            if (techModel != null)
                            {
                                indicator.Show("กำลังบันทึกการมอบหมายงาน");
                                // OutboundRequestId must have a value here, or .Value throws.
                                var assignResult = await service.WriteAssignJobToTechnician(App.Token, techModel.ContactId, job.OutboundRequestId.Value);
                                if(assignResult.IsSuccessStatusCode)
                                {
                                    var mobileResult = await assignResult.Parse<Model.MobileResultModel>();
                                    if(mobileResult.Result)
                                    {
                                        indicator.SetMessage(mobileResult.Message);
                                        // The assigned job leaves Items. ResetSearch then rebuilds
                                        // the shown list, because after a search the list is bound
                                        // to a copy and not to Items.
                                        Items.Remove(item);
                                        ResetSearch();
                                    }
                                    else
                                    {
                                        indicator.SetError(mobileResult.Message);
                                    }
                                }
                                else
                                {
                                    indicator.SetError(assignResult.Message);
                                }
                                
                            }
                        }
                    }
                    // The indicator is disposed on every path that enters the service block,
                    // including failures.
                    indicator.Dispose();
                }
            }

            listView.SelectedItem = null;
        }

        /// <summary>
        /// Handles a context menu item: the sender must be a MenuItem whose CommandParameter is a
        /// JobListViewModel. It only reports the device's current coordinates and does not change
        /// the job.
        /// </summary>
        public async void OnCheckIn(object sender, EventArgs e)
        {
            var mi = (MenuItem)sender;
            var item = (JobListViewModel)mi.CommandParameter;
            var locationService = new LocationService();
            var pro = await locationService.GetLocationProvider();
            if (String.IsNullOrEmpty(pro))
            {
                await DisplayAlert("Error", "Location provider not found.", "Ok");
            }else
            {
                var location = await locationService.GetLocation(pro);
                await DisplayAlert("Location", location.Latitude.ToString() + "," + location.Longitude.ToString(), "Ok");

            }
        }


        /// <summary>
        /// The trimmed text is matched as a case-sensitive substring of JobNo or TerminalId, and a
        /// null field counts as empty. For example, "123" matches JobNo "A12345". An empty string
        /// matches every job. The result is a new collection, so the list stops tracking Items
        /// until SetData rebinds it.
        /// </summary>
        void Search(string str)
        {
            str = str.Trim();
            List<JobListViewModel> query = Items.Where(x => (x.JobNo ?? string.Empty).Contains(str) || (x.TerminalId ?? string.Empty).Contains(str)).ToList();
            listView.ItemsSource = new ObservableCollection<DALTAVO.ViewModel.CloseJob.JobListViewModel>(query);
        }

        void ResetSearch()
        {
            // Setting the text raises TextChanged, which calls Search with "" and rebuilds the
            // shown list from Items. That is how a row removed after an assignment also drops out
            // of a filtered view; an empty box raises nothing, so the list is rebuilt directly.
            if (searchBar.Text == "")
                Search("");
            else
                searchBar.Text = "";
        }

        /// <summary>
        /// Runs as async void, so callers continue before the data arrives. The indicator covers
        /// the whole request and is disposed when the using block ends.
        /// </summary>
        private async void SetData()
        {

            using (var indicator = new WorkingIndicator())
            {
                indicator.Show("กำลังอ่านข้อมูลงานของโหนด");

                var service = new DALTAVO.Services.CloseJobService();
                var result = await service.ReadOrganizationJob(App.Token);

                if (result.Code == System.Net.HttpStatusCode.OK)
                {
                    // Copies the server model into the view model. AppointmentDate becomes
                    // CommitDate, JobDetail becomes Detail, and TID becomes TerminalId.
                    var jobList = (result.Data as System.Collections.Generic.List<Model.CloseJob.JobMobileModel>).Select(x => new JobListViewModel
                    {
                        OutboundRequestId = x.OutboundRequestId,
                        ProjectName = x.ProjectName,
                        Bank = x.Bank,
                        CommitDate = x.AppointmentDate,
                        Detail = x.JobDetail,
                        JobNo = x.JobNo,
                        MerchantName = x.MerchantName,
                        TerminalId = x.TID,
                        UrgencyStatus = x.UrgencyStatus,
                        JobStatus = x.JobStatus,
                        JobType = x.JobType,
                        TypeOfServiceFee =x.TypeOfServiceFee,
                        IsDeliveryReceive=x.IsDeliveryReceive,
                        WithdrawStatus = x.WithdrawStatus
                    });

                    // Clearing and adding one job at a time raises CollectionChanged for each
                    // change, so the title count follows the refill.
                    Items.Clear();

                    foreach (var job in jobList)
                    {
                        Items.Add(job);
                    }

                    // Rebinding to Items drops any filtered view left by Search. The search text
                    // itself is left as it is.
                    listView.ItemsSource = Items;
                }
                else
                {
                    // On any status other than OK, the error is shown and the page closes itself
                    // through DoPopAsync.
                    indicator.SetError(result.Message);
                    await DoPopAsync();
                    return;
                }
            }
        }

        private async void GotoDetail(JobListViewModel jobListViewModel)
        {
            // The detail page is opened by OutboundRequestId, which must have a value.
            DALTAVO.View.CloseJob.JobDetailPage page = new DALTAVO.View.CloseJob.JobDetailPage(jobListViewModel.OutboundRequestId.Value);
            await Navigation.PushAsync(page);
        }

        /// <summary>
        /// Records the current user as the job's owner. It returns true and shows the server's
        /// message when the status is OK, and otherwise shows the error and returns false. It does
        /// not change Items.
        /// </summary>
        public async System.Threading.Tasks.Task<bool> TakeJob(JobListViewModel job)
        {
            using (var indicator = new WorkingIndicator())
            {
                indicator.Show("กำลังบันทึกการรับงาน");
                var service = new DALTAVO.Services.CloseJobService();
                var result = await service.WriteJobOwner<DALTAVO.Model.MobileResultModel>(App.Token, job.OutboundRequestId.Value);
                if (result.Code == System.Net.HttpStatusCode.OK)
                {
                    var mobil = result.Data as DALTAVO.Model.MobileResultModel;
                    indicator.SetMessage(mobil.Message);
                    return true;
                }
                else
                {
                    indicator.SetError(result.Message);
                    return false;
                }
            }
        }

        #region Search

        void SearchBar_SearchButtonPressed(System.Object sender, System.EventArgs e)
        {
            var searchBar = sender as SearchBar;
            Search(searchBar.Text);
        }
        /// <summary>
        /// Runs on every edit, including the programmatic clear in ResetSearch, so the list filters
        /// as the user types.
        /// </summary>
        void SearchBar_TextChanged(System.Object sender,Xamarin.Forms.TextChangedEventArgs e)
        {
            Search(e.NewTextValue);
        }

        #endregion

        void ViewCell_BindingContextChanged(System.Object sender, System.EventArgs e)
        {
            var x = BindingContext;
        }
    }

}
