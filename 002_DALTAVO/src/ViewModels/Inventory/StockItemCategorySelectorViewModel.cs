/*
 * Fills a bindable list of stock item categories from InventoryService as soon as the view model
 * is constructed. The load command starts in the constructor without being awaited, so the list is
 * empty at first and fills when the service call returns.
 */
using DALTAVO.Models.Inventory;
using DALTAVO.Services;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace DALTAVO.ViewModels.Inventory
{
    public class StockItemCategorySelectorViewModel : BaseViewModel
    {
        public ObservableCollection<StockItemCategory> StockItemCategories { get; set; }
        public Command LoadItemCategoryCommand { get; set; }
        public StockItemCategorySelectorViewModel()
        {
            Title = "เลือกประเภทของอุปกรณ์";
            StockItemCategories = new ObservableCollection<StockItemCategory>();
            LoadItemCategoryCommand = new Command(async () => await ExecuteLoadItemCategoryCommand());
            LoadItemCategoryCommand.Execute(null);
        }

        async Task ExecuteLoadItemCategoryCommand()
        {
            try
            {
                IsBusy = true;
                using (var service = new InventoryService())
                {
                    var rs = await service.GetItemCategory();
                    // Clearing before adding means a repeated load replaces the list rather than
                    // appending a second copy.
                    StockItemCategories.Clear();
                    foreach (var item in rs)
                    {
                        StockItemCategories.Add(item);
                    }
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                // Runs in finally, so IsBusy returns to false whether the call succeeds or throws.
                IsBusy = false;
            }
        }
    }
}
