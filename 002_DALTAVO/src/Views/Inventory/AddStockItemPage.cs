/*
 * Wraps an AddStockItemViewModel that it expects as its BindingContext after InitializeComponent,
 * pre-fills the item's serial number, and re-raises the view model's confirmation as its own
 * OnConfirm with this page as sender.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using DALTAVO.ViewModels.Inventory;
using DALTAVO.Models.Inventory;

namespace DALTAVO.Views.Inventory
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class AddStockItemPage : ContentPage
	{
        /// <summary>
        /// The empty default delegate keeps the event from being null when raised.
        /// </summary>
        public event EventHandler<StockItemDetails> OnConfirm = delegate { };
        public AddStockItemPage (string serial = null)
		{
			InitializeComponent ();

            var vm = BindingContext as AddStockItemViewModel;
            vm.StockItem.SerialNo = serial;
            vm.OnConfirm += Vm_OnConfirm;
		}

        void Vm_OnConfirm(object sender, StockItemDetails e)
        {
            OnConfirm?.Invoke(this, e);
        }

        /// <summary>
        /// Every text edit calls the view model's Clear.
        /// </summary>
        private void Entry_TextChanged(object sender, TextChangedEventArgs e)
        {
            var vm = BindingContext as AddStockItemViewModel;
            vm.Clear();
        }
    }
}
