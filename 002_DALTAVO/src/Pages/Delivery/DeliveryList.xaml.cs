/*
 * Shows the delivery list fetched from the delivery service, filters it by AWB number as the user
 * types, and either opens a delivery's detail page or registers receipt of its package. Each
 * appearance calls SetItems, which awaits GetItems and replaces both Items and the list's
 * ItemsSource. Typing swaps ItemsSource for a filtered copy, while Items keeps the full set. The
 * search button and barcode scans both go through Search, which needs an exact match in Items
 * before Scan runs. Scan either navigates or calls ScanPackaging, and on success calls OnAppearing
 * to reload the list.
 */
using DALTAVO.ViewModel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using DALTAVO.Services;
using System.Threading.Tasks;
using Acr.UserDialogs;
using DALTAVO.Pages.Account;

namespace DALTAVO.Pages.Delivery
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DeliveryList : ContentPage
    {
        /// <summary>
        /// Replaced wholesale by SetItems on every appearance; the search filter and scan lookup
        /// read it, so both allow for it being null until SetItems has completed once.
        /// </summary>
        public ObservableCollection<DeliveryViewModel> Items { get; set; }
        public ObservableCollection<DeliveryGroupViewModel> GroupItems { get; set; }

        public DeliveryList()
        {
            InitializeComponent();

            // The scan icon is made tappable in code, and its result goes through the same Search
            // lookup as the search button.
            var tapImage = new TapGestureRecognizer();
            tapImage.Tapped += ImageScan_Tapped;
            imgScan.GestureRecognizers.Add(tapImage);

            // Binding to the page itself lets bindings resolve against the page's own properties,
            // such as Items.
            BindingContext = this;
        }

        void Handle_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            if (e.Item == null)
                return;
            var item = e.Item as DeliveryViewModel;

            //Deselect Item
            ((ListView)sender).SelectedItem = null;

            // A delivery whose status equals this literal must be received by scanning first, so
            // tapping it only shows an alert instead of opening the detail page.
            if(item.DeliveryStatus == "รอ")
            {
                DisplayAlert("แจ้งเตือน", "กรุณาสแกนรับ Package ก่อน", "ตกลง");
            }
            else
            {           
                GotoDetail(item);
            }
        }

        private async void ImageScan_Tapped(object sender, EventArgs e)
        {
            var service = new BarcodeService();
            var resultScan = await service.Scan(true);
            // A null scan result is ignored, so nothing is searched and no alert is shown.
            if (resultScan != null)
            {
                Search(resultScan);
            }
        }


        protected override void OnAppearing()
        {            
            SetItems();
            base.OnAppearing();
        }

        private void Search(string text)
        {
            indicator.IsVisible = true;
            // The match is exact but case-insensitive, so "ab123" finds "AB123". A mere prefix is
            // not enough here, unlike in the text-changed filter.
            if (Items != null && Items.Where(x => x.AWBNumber.ToLower() == text.ToLower()).FirstOrDefault() != null)
            {
                Scan(text);
            }
            else
            {
                DisplayAlert("Scan AWBNumber", "ไม่พบ AWBNumber " + text, "ตกลง");
            }
            indicator.IsVisible = false;
        }

        private void GotoDetail(DeliveryViewModel item)
        {
            // Setting empty text raises TextChanged, and since every AWB number starts with "",
            // the list is reset to all of Items.
            searchBar.Text = "";
            Navigation.PushAsync(new DeliveryDetail(item));
        }

        private async Task<List<DeliveryViewModel>> GetItems()
        {
            var data1 = new List<DeliveryViewModel>(); 
            var service = new DeliveryService();
            var json = await service.GetDeliveryStatus(App.Token);
            // Any non-OK code leaves data1 as the empty list, so the page shows no rows.
            // Unauthorized and BadRequest also push the Login page after the alert.
            if(json.Code == System.Net.HttpStatusCode.OK)
            {
                data1 = (List<DeliveryViewModel>)json.Data;
            }
            else if (json.Code == System.Net.HttpStatusCode.Unauthorized)
            {
                await this.DisplayAlert("แจ้งเตือน", json.Message, "ตกลง");
                await this.Navigation.PushAsync(new Login());

            }
            else if (json.Code == System.Net.HttpStatusCode.BadRequest)
            {
                await this.DisplayAlert("แจ้งเตือน", json.Message, "ตกลง");
                await this.Navigation.PushAsync(new Login());
            }
            else
            {
                await this.DisplayAlert("แจ้งเตือน", json.Message, "ตกลง");

            }

            return data1;
        }

        private async void SetItems()
        {
            indicator.IsVisible = true;
            //Item
            var data = await GetItems();
            //Null
            if(data == null)
            {
                indicator.IsVisible = false;
                return;
            }

            // Rows without an AWB number are dropped here, so the ToLower calls in the filter and
            // in the scan lookup never meet a null AWB number.
            Items = new ObservableCollection<DeliveryViewModel>( data.Where(x => x.AWBNumber != null));
            listView.ItemsSource = Items;
            indicator.IsVisible = false;
        }

        private async void Scan(string textScan)
        {
            // Search has already confirmed that a matching AWB exists in Items, which is why item
            // is not checked for null.
            var item = Items.Where(x => x.AWBNumber.ToLower() == textScan.ToLower()).FirstOrDefault();
            if(item.DeliveryStatus != "รอ")
            {
                GotoDetail(item);
            }
            else
            {
                var API = new DeliveryService();
                if(await API.ScanPackaging(App.Token, textScan))
                {                    
                    await DisplayAlert("Scan AWBNumber", "รับสินค้าเรียบร้อย", "ตกลง");
                    searchBar.Text = "";
                    // Calling OnAppearing re-runs SetItems, so the received package shows its new
                    // status.
                    OnAppearing();
                }
                else
                {
                    await DisplayAlert("แจ้งเตือน", "รับ Package ไม่สำเร็จ\nกรุณาแจ้งผู้ดูแลระบบ", "ตกลง");
                }
            }
        }

        //Search From SearchButton
        void searchBar_SearchButtonPressed(object sender, EventArgs e)
        {
            Search(this.searchBar.Text);
        }

        //Search From TextChanged
        void searchBar_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (Items == null)
                return;
            // Filters on a prefix of the trimmed, lower-cased text. Only the list's source
            // changes; Items stays whole for later exact lookups.
            var search = new ObservableCollection<DeliveryViewModel>( Items.Where(x => x.AWBNumber.ToLower().StartsWith(e.NewTextValue.ToLower().Trim())));
            listView.ItemsSource = search;
        }
    }
}
