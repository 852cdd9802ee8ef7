/*
 * Lists the delivery jobs of one delivery and opens a job's detail page when the job is tapped,
 * found by search or read from a scanned barcode. Each time the page appears, and on
 * pull-to-refresh, SetItems fetches the jobs through GetItems and stores them in Items. The search
 * bar and the barcode scan both look up jobs in that stored list. Typing in the search bar only
 * changes what the list view shows; Items keeps the full set.
 */
using DALTAVO.Convertibility;
using DALTAVO.Services;
using DALTAVO.ViewModel;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DALTAVO.Pages.Delivery
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DeliveryDetail : ContentPage
    {
        /// <summary>
        /// Holds the last loaded jobs, all with a non-null JobNo; it stays null until the first
        /// load completes, so searches before then do nothing.
        /// </summary>
        public ObservableCollection<DeliveryJobViewModel> Items { get; set; }

        /// <summary>
        /// The delivery whose jobs are shown; its SGSDeliveryId is the key for every load.
        /// </summary>
        private DeliveryViewModel _item;

        public DeliveryDetail(DeliveryViewModel item)
        {
            InitializeComponent();
            var tapGestureRecognizer = new TapGestureRecognizer();
            tapGestureRecognizer.Tapped += ImageScan_Tapped;
            imgScan.GestureRecognizers.Add(tapGestureRecognizer);
            _item = item;

            listView.IsPullToRefreshEnabled = true;
            listView.RefreshCommand = RefreshList;
        }
        public ICommand RefreshList => new Command(() =>
        {
            this.listView.IsRefreshing = true;

            this.SetItems(_item.SGSDeliveryId);

            this.listView.IsRefreshing = false;
        });
        private async void ImageScan_Tapped(object sender, EventArgs e)
        {
            BarcodeService serv = new BarcodeService();
            // Only a non-empty scan result is searched, so a cancelled scan is ignored.
            var barcode = await serv.Scan(true);
            if (!string.IsNullOrEmpty(barcode))
            {
                this.Search(barcode);
            }
        }

        private async System.Threading.Tasks.Task<System.Collections.Generic.List<DeliveryJobViewModel>> GetItems(Guid? sgsid)
        {
            var result = new System.Collections.Generic.List<DeliveryJobViewModel>();
            var serv = new DeliveryService();
            // Value is safe here because SetItems rejects a missing id before calling this method.
            var response = await serv.GetDeliveryJobs(App.Token,sgsid.Value);
            if (response.Code == System.Net.HttpStatusCode.OK)
            {
                // Any status other than OK leaves the result as an empty list, so the page shows
                // no jobs rather than stale ones.
                result = (System.Collections.Generic.List<DeliveryJobViewModel>)response.Data;
            }
            else if (response.Code == System.Net.HttpStatusCode.Unauthorized)
            {
                await DisplayAlert("แจ้งเตือน", response.Message, "ตกลง");
                // Unauthorized and BadRequest are both treated as a lost session: the message is
                // shown, then the login page is pushed.
                await Navigation.PushAsync(new Pages.Account.Login());
            }
            else if (response.Code == System.Net.HttpStatusCode.BadRequest)
            {
                await DisplayAlert("แจ้งเตือน", response.Message, "ตกลง");
                await Navigation.PushAsync(new Pages.Account.Login());
            }
            else
            {
                await DisplayAlert("แจ้งเตือน", response.Message, "ตกลง");
            }

            return result;
        }

        private async void SetItems(Guid? sgsid)
        {
            if (!sgsid.HasValue)
                throw new Exception("Invalid Request.");
            this.listView.IsRefreshing = true;
            // Jobs without a JobNo are dropped here, which lets Search and the filter call JobNo
            // methods without null checks.
            var items = new ObservableCollection<DeliveryJobViewModel>(from x in await GetItems(sgsid) where x.JobNo != null select x);
            Items = items;
            this.listView.ItemsSource = items;
            this.listView.IsRefreshing = false;
        }
        public void Search(string text)
        {
            if (Items == null)
                return;
            listView.IsRefreshing = true;
            // Needs an exact, case-insensitive match: a search for "ab12" finds job "AB12" but not
            // "AB123".
            var result = Items.Where(x => x.JobNo.ToLower() == text.ToLower()).FirstOrDefault();
            if (result != null)
            {
                GotoDetail(result);
            }
            else
            {
                DisplayAlert("JobNo", "ไม่พบงานหมายเลข " + text, "ตกลง");
            }
            listView.IsRefreshing = false;
        }

        private void listView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            if (e.Item == null)
                return;

            var item = (DeliveryJobViewModel)e.Item;
            ((ListView)sender).SelectedItem = null;
            GotoDetail(item);
        }

        private void GotoDetail(DeliveryJobViewModel item)
        {
            // Clearing the text raises TextChanged, which restores the full list for when the user
            // comes back.
            searchBar.Text = "";
            Navigation.PushAsync(
                 new DeliveryJobDetail(item)
                 {
                     Title = item.JobNo
                 }
                );
        }

        private void searchBar_SearchButtonPressed(object sender, EventArgs e)
        {
            this.Search(searchBar.Text);
        }
        private void searchBar_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (Items == null)
                return;
            // Unlike Search, this prefix match is case-sensitive; empty text matches every job, so
            // clearing the bar shows all jobs again.
            var result = new ObservableCollection<DeliveryJobViewModel>(from x in Items where x.JobNo.StartsWith(e.NewTextValue) select x);
            this.listView.ItemsSource = result;
        }
        protected override void OnAppearing()
        {
            // Runs on every appearance, so the list reloads after returning from a job's detail
            // page.
            this.SetItems(this._item.SGSDeliveryId);
            base.OnAppearing();
        }
    }
}
