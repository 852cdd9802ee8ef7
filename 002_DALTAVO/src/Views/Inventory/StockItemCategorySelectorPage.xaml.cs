/*
 * Shows a list of stock item categories and reports the one the user taps to any subscriber of
 * OnSelected. The page takes no action itself once a category is chosen.
 */
using DALTAVO.Models.Inventory;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DALTAVO.Views.Inventory
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StockItemCategorySelectorPage : ContentPage
    {
        /// <summary>
        /// An empty delegate is attached at creation so that raising the event with no subscribers
        /// does nothing rather than fail.
        /// </summary>
        public event EventHandler<StockItemCategory> OnSelected = delegate { };
        public StockItemCategorySelectorPage()
        {
            InitializeComponent();
        }

        void ListView_ItemTapped(object sender, Xamarin.Forms.ItemTappedEventArgs e)
        {
            // This reads the list's SelectedItem, not e.Item. If the selection is not a
            // StockItemCategory, handlers receive null.
            StockItemCategory item = ((ListView)sender).SelectedItem as StockItemCategory;
            OnSelected?.Invoke(this, item);
        }
    }
}
