/*
 * Shows a list of the user's jobs fetched from MelvoraAppService and lets a tapped job open an
 * InstallationPage. The page binds to itself, so the XAML reads Items, IsRefreshing and
 * GridRefresh from these members. LoadData runs from the constructor, from the refresh command and
 * whenever an installation page raises OnSaveChanged. A toolbar item opens an AssignmentPage.
 */
using DALTAVO.Helper.UI;
using DALTAVO.Services.Apps;
using System;
using System.Collections.ObjectModel;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DALTAVO.Views.Apps
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AppPersonalPage : ContentPage
    {
        /// <summary>
        /// Backing field for IsRefreshing; the setter raises a change notification so the bound
        /// refresh indicator updates.
        /// </summary>
        private bool _isRefreshing = false;

        public ObservableCollection<InventoryViewModel> Items { get; private set; }

        public bool IsRefreshing
        {
            get
            {
                return _isRefreshing;
            }
            set
            {
                _isRefreshing = value;
                OnPropertyChanged("IsRefreshing");
            }
        }

        public ICommand GridRefresh
        {
            get
            {
                // A new Command instance is built each time the property is read.
                return new Command(() =>
                {

                    IsRefreshing = true;
                    LoadData();
                    IsRefreshing = false;
                });
            }
        }

        public AppPersonalPage()
        {
            InitializeComponent();
            Items = new ObservableCollection<InventoryViewModel>();
            BindingContext = this;
            LoadData();
        }
        public async void LoadData()
        {

            // The list is cleared before the fetch, so it stays empty if the service call throws.
            Items.Clear();
            using (WorkingIndicator loader = new WorkingIndicator())
            {
                try
                {
                    loader.Show("กำลังอ่านข้อมูล");
                    var cs = new MelvoraAppService();
                    foreach (var item in await cs.GetPersonalJob())
                    {
                        Items.Add(item);
                    }
                    ListView.ItemsSource = Items;
                   
                }
                catch (Exception ex)
                {
                    // A failure is shown through the loader instead of propagating out of the
                    // async void method.
                    loader.SetError(ex.Message, TextAlignment.Center);
                }
            }
        }

        private async void ListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            if (e.Item == null) return;
            var item = e.Item as InventoryViewModel;

            // The result is the chosen button's text, or null when dismissed, so only that one
            // button opens the installation page.
            var result = await DisplayActionSheet(item.ProductName, null, null, "ติดตั้ง");
             if(result =="ติดตั้ง")
            {
                var page  = new InstallationPage(item);
                page.Title = "ติดตั้ง " + item.ProductName;
                // A save on the installation page reloads this list.
                page.OnSaveChanged += Page_OnSaveChanged;

                await Navigation.PushAsync(page);

            }

            // Clearing the selection lets the same row be tapped again.
            ListView.SelectedItem = null;
        }

        private void Page_OnSaveChanged(object sender, EventArgs e)
        {

            LoadData();
        }

        private void ToolbarItem_Clicked(object sender, EventArgs e)
        {
            var page = new AssignmentPage();
            page.Title = "มอบหมายอุปกรณ์";

            Navigation.PushAsync(page);
        }
    }
}
