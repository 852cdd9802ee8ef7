/*
 * Loads the stock item models of one category into a bindable list. The category id is captured by
 * the command's lambda in the constructor. The load starts at once without being awaited, so
 * results arrive after construction returns. The parameterless constructor sets no title, list or
 * command.
 */
using DALTAVO.Models.Inventory;
using DALTAVO.Services;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace DALTAVO.ViewModels.Inventory
{
    public class StockItemModelSelectorViewModel : BaseViewModel
    {
        public ObservableCollection<StockItemModel> StockItemModel { get; set; }
        public Command LoadItemCategoryCommand { get; set; }
        public StockItemModelSelectorViewModel()
        {
           
        }

        public StockItemModelSelectorViewModel(Guid categoryId)
        {
            Title = "เลือก Model Name";
            StockItemModel = new ObservableCollection<StockItemModel>();
            LoadItemCategoryCommand = new Command(async () => await ExecuteLoadItemCategoryCommand(categoryId));
            LoadItemCategoryCommand.Execute(null);
        }

        async Task ExecuteLoadItemCategoryCommand(Guid categoryId)
        {
            try
            {
                IsBusy = true;
                using (var service = new InventoryService())
                {
                    var rs = await service.GetItemModelByCategory(categoryId);
                    // Clearing first keeps a repeated run from duplicating models, and IsBusy is
                    // lowered in finally on success or failure.
                    StockItemModel.Clear();
                    foreach (var item in rs)
                    {
                        StockItemModel.Add(item);
                    }
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                IsBusy = false;
            }
        }
    }
}
