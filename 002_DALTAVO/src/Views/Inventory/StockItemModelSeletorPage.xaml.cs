/*
 * Shows the stock item models of one category, lets the user filter them by name, and raises
 * OnSelected with the tapped model. The view model built from the category id holds the full
 * StockItemModel collection. Both search handlers rebuild the list's ItemsSource from that full
 * collection rather than narrowing the list already shown, so emptying the search text brings back
 * every model.
 */
using DALTAVO.Models.Inventory;
using DALTAVO.ViewModels.Inventory;
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DALTAVO.Views.Inventory
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StockItemModelSeletorPage : ContentPage
    {
        public event EventHandler<StockItemModel> OnSelected = delegate { };
        public StockItemModelSeletorPage(Guid categoryId)
        {
            InitializeComponent();
            BindingContext = new StockItemModelSelectorViewModel(categoryId);
        }

        void ListView_ItemTapped(object sender, Xamarin.Forms.ItemTappedEventArgs e)
        {
            StockItemModel item = ((ListView)sender).SelectedItem as StockItemModel;
            OnSelected?.Invoke(this, item);
        }

        void SearchBar_TextChanged(object sender, TextChangedEventArgs e)
        {
            // The match is a case-insensitive substring test done with ToLower. Null text counts
            // as empty, and an empty string matches every name.
            var list = ((BindingContext as StockItemModelSelectorViewModel).StockItemModel
                .Where(x => x.Name.ToLower().Contains((e.NewTextValue ?? string.Empty).ToLower()))).ToList();
            ModelListView.ItemsSource = list;
        }

        void SearchBar_SearchButtonPressed(object sender, EventArgs e)
        {
            var search = (sender as SearchBar);
            var list = ((BindingContext as StockItemModelSelectorViewModel).StockItemModel
                .Where(x => x.Name.ToLower().Contains((search.Text ?? string.Empty).ToLower()))).ToList();
            ModelListView.ItemsSource = list;
        }
    }
}
