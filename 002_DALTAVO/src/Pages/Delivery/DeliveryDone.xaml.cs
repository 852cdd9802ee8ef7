/*
 * Shows the completed delivery jobs for a chosen date and opens a job's detail page when it is
 * tapped or found by search. OnAppearing sets the date picker to now and loads through SetItems,
 * which awaits GetItems from DeliveryService. SetItems keeps the result in Items and sets it as
 * the list's source. Typing filters Items by job-number prefix, pressing search looks for an exact
 * match, and picking a different date reloads from the service.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using DALTAVO.Model;
using DALTAVO.Services;
using DALTAVO.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DALTAVO.Pages.Delivery
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DeliveryDone : ContentPage
    {
        public ObservableCollection<JobReceiveComplete> Items { get; set; }

        public DeliveryDone()
        {
            InitializeComponent();
            
            BindingContext = this;           
        }

        void Handle_ItemTapped(object sender, Xamarin.Forms.ItemTappedEventArgs e)
        {
            if (e.Item == null)
                return;

            var jobgoto = (e.Item as JobReceiveComplete);

            //Deselect Item
            ((ListView)sender).SelectedItem = null;

            GotoDetail(jobgoto);
        }

        protected override void OnAppearing()
        {
            DateTime nowtime = DateTime.Now;
            dtpReceive.Date = nowtime;
            SetItems(nowtime);
            base.OnAppearing();
        }

        void Search(string text)
        {
            indicator.IsVisible = true;

            // This is an exact, case-sensitive match, unlike the lowercased prefix filter in
            // searchBar_TextChanged; if nothing has loaded yet, Items is null and the not-found
            // alert shows.
            var m = Items?.Where(x => x.JobNo == text).FirstOrDefault();
            if (m != null)
            {
                GotoDetail(m);
            }
            else
            {
                DisplayAlert("Scan Job", "ไม่พบ Job " + text, "ตกลง");
            }

            indicator.IsVisible = false;
        }

        void GotoDetail(JobReceiveComplete item)
        {
            // Clearing the text raises TextChanged, whose prefix filter then shows every loaded
            // job again.
            searchBar.Text = "";
            var vm = new DeliveryJobViewModel();
            vm.JobNo = item.JobNo;
            Navigation.PushAsync(new DeliveryJobDetail(vm));
        }

        async Task<List<JobReceiveComplete>> GetItems(DateTime date)
        {
            var list = new List<JobReceiveComplete>();
            var service = new DeliveryService();
            // Only 200 yields data; 401 and 400 show the message and push the login page, any
            // other code only shows the message, and each of these returns an empty list.
            var res = await service.GetDeliveryComplete(App.Token, date);
            if ((int)res.Code == 200)
            {
                // If Data is null the cast gives null, and SetItems then leaves the list
                // unchanged.
                list = (List<JobReceiveComplete>)res.Data;
            }
            else if ((int)res.Code == 401)
            {
                await DisplayAlert("แจ้งเตือน", res.Message, "ตกลง");
                await Navigation.PushAsync(new Account.Login());
            }
            else if ((int)res.Code == 400)
            {
                await DisplayAlert("แจ้งเตือน", res.Message, "ตกลง");
                await Navigation.PushAsync(new Account.Login());
            }
            else
            {
                await DisplayAlert("แจ้งเตือน", res.Message, "ตกลง");
            }

            return list;
        }

        async void SetItems(DateTime date)
        {
            indicator.IsVisible = true;

            var list = await GetItems(date);
            if (list != null)
            {
                // Jobs without a JobNo are dropped so the filter and search can read JobNo.
                var data = new ObservableCollection<JobReceiveComplete>(
                    list.Where(x => x.JobNo != null).ToList()
                );
                // Items keeps the full loaded set; the text filter replaces only ItemsSource.
                Items = data;
                this.listView.ItemsSource = data;
            }

            indicator.IsVisible = false;
        }

        void searchBar_SearchButtonPressed(object sender, EventArgs e)
        {
            Search(searchBar.Text);
        }

        void searchBar_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (Items == null)
                return;

            var data =new ObservableCollection<JobReceiveComplete>(
                Items.Where(x => x.JobNo.ToLower().StartsWith(e.NewTextValue.ToLower().Trim()))
                );
            listView.ItemsSource = data;
        }

        void DatePicker_DateSelected(object sender, DateChangedEventArgs e)
        {
            //ถ้าไม่มีการ เปลี่ยน date ก็ไม่ต้อง load ใหม่
            if (e.OldDate != e.NewDate)
            {
                DateTime selected = e.NewDate;
                SetItems(selected);
            }
        }
    }
}
