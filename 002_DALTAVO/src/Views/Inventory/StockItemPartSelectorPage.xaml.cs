/*
 * Lists the stock item parts for a given category and model, using a view model built from both
 * ids. It raises OnSelected with the part the user taps.
 */
using DALTAVO.Models.Inventory;
using DALTAVO.ViewModels.Inventory;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DALTAVO.Views.Inventory
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StockItemPartSelectorPage : ContentPage
    {
        public event EventHandler<StockItemPart> OnSelected = delegate { };
        public StockItemPartSelectorPage(Guid categoryId, Guid modelId)
        {
            InitializeComponent();
            BindingContext = new StockItemPartSelectorViewModel(categoryId, modelId);
        }

        void ListView_ItemTapped(object sender, Xamarin.Forms.ItemTappedEventArgs e)
        {
            // If the list's SelectedItem is not a StockItemPart, handlers receive null.
            StockItemPart item = ((ListView)sender).SelectedItem as StockItemPart;
            OnSelected?.Invoke(this, item);
        }
    }
}
