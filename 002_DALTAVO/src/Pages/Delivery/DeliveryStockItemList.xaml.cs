/*
 * Shows the stock items of one type, loaded from StockItemService, in a list that can be searched
 * by model name. Tapping an item sends it through MessagingCenter as "SelectStockItem" and closes
 * the page. Items holds the full loaded set, and search only swaps the list's source to a filtered
 * copy.
 */
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using DALTAVO.Services;
using DALTAVO.Model.CloseJob;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Linq;
using DALTAVO.Model;


namespace DALTAVO.Pages.Delivery
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DeliveryStockItemList : ContentPage
    {
        private string _type;
        ObservableCollection<EquipmentModel> Items = new ObservableCollection<EquipmentModel>();
        public DeliveryStockItemList(string type)
        {
            InitializeComponent();
            BindingContext = this;
            _type = type;
            listStockItem.ItemsSource = Items;
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Runs on every appearance, so returning to this page reloads Items from the service.
            SetData();
        }

		public async Task<Page> DoPopAsync()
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
		private async void SetData()
        {

            indicator.IsVisible = true;
            var service = new StockItemService();
            var serviceR = await service.GetStockItem(_type);
            // Clearing first stops repeated appearances from adding duplicate rows.
            Items.Clear();
            foreach (var item in serviceR)
			{
                   
				Items.Add(item);
            }
            // The source is set again because a search may have replaced it with a filtered list.
            listStockItem.ItemsSource = Items;
            indicator.IsVisible = false;

        }

        async void listStockItem_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            var item = e.Item as EquipmentModel;
            var listView = (ListView)sender;
            // Clearing the selection lets the same row be tapped again.
            listView.SelectedItem = null;
            MessagingCenter.Send(item, "SelectStockItem");
            await DoPopAsync();
        }
        private void tsearch_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Upper-casing both sides makes the match case-insensitive, so "cab" matches "CAB-10";
            // empty text matches every item.
            var filtered = Items.Where(x => x.ModelName.ToUpper().Contains(e.NewTextValue.ToUpper())).ToList();
            listStockItem.ItemsSource = filtered;
        }
    }
}
