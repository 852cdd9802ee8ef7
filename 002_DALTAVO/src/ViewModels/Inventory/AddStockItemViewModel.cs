/*
 * Builds one StockItemDetails for an inventory entry. The item comes either from category, model
 * and part selector pages taken in that order, or from a serial and SIM lookup within a chosen
 * category. Each selector page is pushed on the main navigation stack, and its handler writes the
 * pick into StockItem and then pops the page. Confirm raises OnConfirm with the item once the
 * part, category and model ids are all set. Clear resets the form only after a successful lookup.
 */
using DALTAVO.Models.Inventory;
using DALTAVO.Services;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace DALTAVO.ViewModels.Inventory
{
    public class AddStockItemViewModel : BaseViewModel
    {
        /// <summary>
        /// Set by a successful serial lookup and reset by Clear, so Clear does nothing unless a
        /// lookup replaced StockItem.
        /// </summary>
        bool _isLookup;
        bool _isSerial;

        /// <summary>
        /// Starts with an empty handler, so raising the event never meets a null delegate, even
        /// with no subscriber.
        /// </summary>
        public event EventHandler<StockItemDetails> OnConfirm = delegate { };
        StockItemDetails _currentItem;
        /// <summary>
        /// The item being built. Its name fields hold on-screen prompts and its id fields stay null
        /// until a selector or a lookup fills them.
        /// </summary>
        public StockItemDetails StockItem
        {
            get { return _currentItem; }
            set { SetProperty(ref _currentItem, value); }
        }
        /// <summary>
        /// Kept apart from StockItem.IsSerial. It starts true in the constructor, takes the
        /// category's flag when a category is picked, and takes the item's flag when Clear runs.
        /// </summary>
        public bool IsSerial
        {
            get { return _isSerial; }
            set
            {
                SetProperty(ref _isSerial, value);
               
            }
        }
        public Command SelectCategoryCommand { get; set; }
        public Command SelectModelCommand { get; set; }
        public Command SelectPartCommand { get; set; }
        public Command ScanCommand { get; set; }
        public Command SearchCommand { get; set; }
        public Command ConfirmCommand { get; set; }
        public ImageSource BarcodeImage { get; set; }
        public ImageSource SearchImage { get; set; }
        public AddStockItemViewModel()
        {
            this.Title = "เพิ่มอุปกรณ์";
            StockItem = new StockItemDetails()
            {
                Quantity = 0,
                CategoryName = "แตะเพื่อเลือกประเภทอุปกรณ์",
                ModelName = "แตะเพื่อเลือก Model",
                PartNo = "แตะเพื่อเลือก Part No.",
                IsSerial = false
            };
            IsSerial = true;
            SelectCategoryCommand = new Command(async () => await ExecuteSelectCategoryCommand());
            // The category must be picked before the model; until then a tap does nothing.
            SelectModelCommand = new Command(async () =>
            {
                if (StockItem.StockItemCategoryId.HasValue)
                    await ExecuteSelectModelCommand(StockItem.StockItemCategoryId.Value);
            });
            // Needs both the category and the model already chosen; until then a tap does nothing.
            SelectPartCommand = new Command(async () =>
            {
                if (StockItem.StockItemCategoryId.HasValue && StockItem.AssetModelId.HasValue)
                    await ExecuteSelectPartCommand(StockItem.StockItemCategoryId.Value, StockItem.AssetModelId.Value);
            });
            ScanCommand = new Command(async () => await ExecuteScanCommand());
            SearchCommand = new Command(async () => await ExecuteSearchCommand());
            ConfirmCommand = new Command(async () => await ExecuteConfirmCommandAsync());
            BarcodeImage = ImageSource.FromResource("DALTAVO.Assets.barcode.png");
            SearchImage = ImageSource.FromResource("DALTAVO.Assets.find.png");
        }

        string _model;
        public string ModelName
        {
            get { return _model; }
            set { SetProperty(ref _model, value); }
        }

        async Task ExecuteSelectCategoryCommand()
        {
            var p = new Views.Inventory.StockItemCategorySelectorPage();
            // Copies the chosen category's id, name and serial flag into StockItem, mirrors the
            // flag into IsSerial, then pops the selector.
            p.OnSelected += async (s, e) =>
             {
                 StockItem.StockItemCategoryId = e.StockItemCategoryId;
                 StockItem.CategoryName = e.Name;
                 StockItem.IsSerial = e.IsSerial;
                 this.IsSerial = e.IsSerial;
                 await (Application.Current.MainPage).Navigation.PopAsync();
             };
            await Application.Current.MainPage.Navigation.PushAsync(p);
        }
        async Task ExecuteSelectModelCommand(Guid categoryId)
        {
            var p = new Views.Inventory.StockItemModelSeletorPage(categoryId);
            p.OnSelected += async (s, e) =>
            {
                StockItem.AssetModelId = e.AssetModelId;
                StockItem.ModelName = e.Name;
                await (Application.Current.MainPage).Navigation.PopAsync();
            };
            await Application.Current.MainPage.Navigation.PushAsync(p);
        }
        async Task ExecuteSelectPartCommand(Guid categoryId, Guid modelId)
        {
            // The part list depends on both ids, and picking a part sets StockItemId, the last id
            // IsValid needs.
            var p = new Views.Inventory.StockItemPartSelectorPage(categoryId, modelId);
            p.OnSelected += async (s, e) =>
            {
                StockItem.StockItemId = e.StockItemId;
                StockItem.PartNo = e.PartNo;
                await (Application.Current.MainPage).Navigation.PopAsync();
            };
            await Application.Current.MainPage.Navigation.PushAsync(p);
        }
        async Task ExecuteScanCommand()
        {
            var barcode = new BarcodeService();
            string code = await barcode.Scan(true);
            // A null or empty scan result leaves SerialNo unchanged.
            if (!string.IsNullOrEmpty(code))
            {
                StockItem.SerialNo = code;
                StockItem = StockItem;
            }
        }
        async Task ExecuteSearchCommand()
        {
            using (var service = new InventoryService())
            {
                try
                {
                    // A missing category is raised as an exception before IsBusy is set, and it is
                    // shown through the same message path as a service failure.
                    if (StockItem.StockItemCategoryId == null)
                        throw new Exception("กรุณาเลือกประเภทอุปกรณ์");

                    IsBusy = true;
                    var item = await service.GetItemBySerial(StockItem.StockItemCategoryId.Value, StockItem.SerialNo, StockItem.SimNo);
                    // The service result replaces StockItem wholesale, including the ids and names
                    // picked earlier, and marks the form as looked up for Clear.
                    StockItem = item;
                    this._isLookup = true;
                }
                catch (Exception ex)
                {
                    MessageService.Show(ex.Message);
                }
                finally
                {
                    IsBusy = false;
                }
                return;
            }
        }
        async Task ExecuteConfirmCommandAsync()
        {
            if (IsValid())
            {
                OnConfirm?.Invoke(this, StockItem);
            }
            else
            {
                await Application.Current.MainPage.DisplayAlert("ตรวจสอบข้อมูล", "กรุณาตรวจสอบข้อมูลให้ครบถ้วนและบันทึกอีกครั้ง", "Ok");
            }
        }
        bool IsValid()
        {
            // SerialNo, SimNo and Quantity are not checked. For example, an item with a category
            // and model but no part fails here because StockItemId is still null.
            if (!StockItem.StockItemId.HasValue || !StockItem.StockItemCategoryId.HasValue || !StockItem.AssetModelId.HasValue)
            {
                return false;
            }

            return true;
        }
        public void Clear()
        {
            if (_isLookup)
            {
                // IsSerial is copied first. The initializer below still reads the old StockItem,
                // because the whole right side is built before the assignment replaces it.
                IsSerial = StockItem.IsSerial;

                // Keeps the category id, category name, serial number and serial flag. It restores
                // the model and part prompts, sets Quantity to 0 and leaves AssetModelId and
                // StockItemId null, so IsValid fails until a model and part are picked again.
                this.StockItem = new StockItemDetails()
                {
                    Quantity = 0,
                    StockItemCategoryId = StockItem.StockItemCategoryId,
                    CategoryName = StockItem.CategoryName,
                    ModelName = "แตะเพื่อเลือก Model",
                    PartNo = "แตะเพื่อเลือก Part No.",
                    SerialNo = StockItem.SerialNo,
                    IsSerial = StockItem.IsSerial
                };
                _isLookup = false;
            }
        }
    }
}
