/*
 * Shows the current user's job list, lets the user filter it by job number, and claims a job
 * either by scanning a barcode or by pressing search on the search bar. Both claim paths go
 * through OnSubmit, which calls the job service's TakeJob with App.Token and, on success, reloads
 * the list through SetData and GetItems. The fetched list is kept in Items, and filtering only
 * swaps the list view's ItemsSource, so Items stays the unfiltered source for every search.
 * Non-200 responses show the server message, and 400 or 401 also push the login page.
 */
using Plugin.Share;
using Plugin.Share.Abstractions;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ZXing;

namespace DALTAVO.Pages.Job
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TakeJobHolder : ContentPage
    {
        /// <summary>
        /// Holds the unfiltered list from the last load that produced one; it stays null until
        /// then, which OnSearch checks before filtering.
        /// </summary>
        public ObservableCollection<ViewModel.TakeJobHolderViewModel> Items { get; set; }
        public TakeJobHolder()
        {
            InitializeComponent();
            // The scan image gets a tap recognizer in code, so tapping it starts a barcode scan.
            TapGestureRecognizer ImageScan = new TapGestureRecognizer();
            ImageScan.Tapped += ImageScan_Tapped;
            imgScan.GestureRecognizers.Add(ImageScan);
        }

        protected override void OnAppearing()
        {
            // SetData is async void and is not awaited, so the page appears while the list is
            // still loading behind the indicator.
            SetData();
            base.OnAppearing();
        }

        public async Task<Page> DoPopAsync()
        {
            try
            {
                // Returns the popped page, or null when the pop throws.
                return await Navigation.PopAsync();
            }
            catch
            {
                return null;
            }
        }

        private async void ImageScan_Tapped(object sender, EventArgs e)
        {
            Services.BarcodeService barcodeService = new Services.BarcodeService();
            string result = await barcodeService.Scan(true);
            // Only a non-empty scan result is submitted as a job number.
            if (result != null && !String.IsNullOrEmpty(result))
            {
                OnSubmit(result);
            }
        }

        private async void SetData()
        {
            indicator.IsVisible = true;
            List<ViewModel.TakeJobHolderViewModel> items = await GetItems();
            // GetItems returns an empty list on any non-200 code, so a failed load clears the
            // view; only a null Data on a 200 leaves the old list shown.
            if (items != null)
            {
                Items = new ObservableCollection<ViewModel.TakeJobHolderViewModel>(items);
                listView.ItemsSource = Items;
            }
            indicator.IsVisible = false;
        }

        private void searchBar_TextChanged(object sender, TextChangedEventArgs e)
        {
            string text = e.NewTextValue;
            OnSearch(text);
        }

        private void searchBar_SearchButtonPressed(object sender, EventArgs e)
        {
            OnSubmit(searchBar.Text);
        }

        private int OnSearch(string text)
        {
            if (Items == null)
            {
                return 0;
            }
            // Matching is a case-sensitive substring test on the trimmed text, and an empty string
            // matches every job.
            IEnumerable<ViewModel.TakeJobHolderViewModel> newData = Items.Where(x => x.JobNo.Contains(text.Trim()));
            ObservableCollection<ViewModel.TakeJobHolderViewModel> list = new ObservableCollection<ViewModel.TakeJobHolderViewModel>(newData);
            listView.ItemsSource = list;
            // Count runs the Where query over Items again rather than counting the new collection.
            return newData.Count();
        }

        private async void OnSubmit(string jobno)
        {
            // Clearing the search bar raises TextChanged, and OnSearch with an empty string puts
            // the full list back before the claim is sent.
            searchBar.Text = "";
            if (await TakeJob(jobno))
            {
                SetData();
                await DisplayAlert("แจ้งเตือน", "ยืนยันการเบิกเครื่องสำเร็จ", "ตกลง");
            }
        }



        private async Task<List<ViewModel.TakeJobHolderViewModel>> GetItems()
        {
            List<ViewModel.TakeJobHolderViewModel> result = new List<ViewModel.TakeJobHolderViewModel>();

            Services.JobHolderService service = new Services.JobHolderService();
            ViewModel.ResponseServiceViewModel response = await service.GetJob(App.Token);
         
            // Data is cast straight to the item list, so a 200 response is expected to carry that
            // list type.
            if ((int)response.Code == 200)
            {
                result = (List<ViewModel.TakeJobHolderViewModel>)response.Data;
               
            }
            else if ((int)response.Code == 401)
            {
                await DisplayAlert("แจ้งเตือน", response.Message, "ตกลง");
                // A 401 and a 400 are handled the same way: show the message, then open the login
                // page.
                await Navigation.PushAsync(new Account.Login());
            }
            else if ((int)response.Code == 400)
            {
                await DisplayAlert("แจ้งเตือน", response.Message, "ตกลง");
                await Navigation.PushAsync(new Account.Login());
            }
            else
            {
                await DisplayAlert("แจ้งเตือน", response.Message, "ตกลง");
            }
            return result;
        }

        private async Task<bool> TakeJob(string JobNo)
        {
            Services.JobHolderService service = new Services.JobHolderService();
            ViewModel.ResponseServiceViewModel response = await service.TakeJob(App.Token, JobNo);

            // Only a 200 counts as a successful claim; every other code shows the message and
            // returns false, so OnSubmit skips the reload.
            if ((int)response.Code == 200)
            {
                return true;
            }
            else if ((int)response.Code == 401)
            {
                await DisplayAlert("แจ้งเตือน", response.Message, "ตกลง");
                await Navigation.PushAsync(new Account.Login());
            }
            else if ((int)response.Code == 400)
            {
                await DisplayAlert("แจ้งเตือน", response.Message, "ตกลง");
                await Navigation.PushAsync(new Account.Login());
            }
            else
            {
                await DisplayAlert("แจ้งเตือน", response.Message, "ตกลง");
            }
            return false;
        }
    }
}
