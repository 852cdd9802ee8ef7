/*
 * Loads the parts that match one category and one model into a bindable list. Both ids are
 * captured by the command's lambda in the constructor. The load starts at once without being
 * awaited, so the list fills after construction returns. The parameterless constructor sets no
 * title, list or command.
 */
using DALTAVO.Models.Inventory;
using DALTAVO.Services;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace DALTAVO.ViewModels.Inventory
{
    public class StockItemPartSelectorViewModel : BaseViewModel
    {

        public ObservableCollection<StockItemPart> StockItemPart { get; set; }
        public Command LoadItemCategoryCommand { get; set; }
        public StockItemPartSelectorViewModel()
        {

        }

        public StockItemPartSelectorViewModel(Guid categoryId, Guid modelId)
        {
            Title = "เลือก Part No.";
            StockItemPart = new ObservableCollection<StockItemPart>();
            LoadItemCategoryCommand = new Command(async () => await ExecuteLoadItemCategoryCommand(categoryId, modelId));
            LoadItemCategoryCommand.Execute(null);
        }

        async Task ExecuteLoadItemCategoryCommand(Guid categoryId, Guid modelId)
        {
            try
            {
                IsBusy = true;
                using (var service = new InventoryService())
                {
                    var rs = await service.GetItemPartByModel(categoryId, modelId);
                    // Clearing first means a repeated run replaces the parts instead of adding
                    // duplicates. IsBusy is lowered in finally whether the service call succeeds
                    // or throws.
                    StockItemPart.Clear();
                    foreach (var item in rs)
                    {
                        StockItemPart.Add(item);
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
