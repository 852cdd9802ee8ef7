/*
 * ReturnPackingViewModel loads the packing list from ReturnService on construction and on each
 * refresh, setting IsRefreshing around the load. It also opens ReturnPage to create a packing,
 * then refreshes and navigates back once that page saves. TransactionGroupViewModel gathers
 * transaction rows under one outbound request and job number.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

using DALTAVO.Views.Return.Service;
using DALTAVO.Helper.UI;

namespace DALTAVO.Views.Return.ViewModel
{
    public class TransactionGroupViewModel : ObservableCollection<TransactionViewModel>
    {
        public Guid? OutboundRequestId { get; set; }
        public string JobNo { get; set; }
        /// <summary>
        /// Returns the group itself, so Transactions and the group hold the same items.
        /// </summary>
        public ObservableCollection<TransactionViewModel> Transactions { get => this; }
    }

    public class TransactionViewModel
    {
        public Guid? StockPackingId { get; set; }
        public Guid? RawMaterialReturnId { get; set; }

        public string ModelName { get; set; }
        public string SerialNo { get; set; }
        public string PhoneNo { get; set; }

        /// <summary>
        /// Both quantities are nullable but start at zero rather than null.
        /// </summary>
        public int? Quantity { get; set; } = 0;
        public int? ConfirmQuantity { get; set; } = 0;

        public bool IsNewInsert { get; set; }
    }

    public class ReturnPackingViewModel : INotifyPropertyChanged
    {
        private bool _isRefreshing;
        public bool IsRefreshing {
            get => _isRefreshing;
            set
            {
                _isRefreshing = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsRefreshing)));
            }
        }

        private ObservableCollection<PackingItemViewModel> _items;
        public ObservableCollection<PackingItemViewModel> Items
        {
            get => _items;
            set {
                _items = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Items)));
            }
        }
        public event PropertyChangedEventHandler PropertyChanged;

        public ReturnPackingViewModel()
        {
            // Starts the first load at once; the async delegate returns at its first await, so the
            // constructor finishes before Items is filled.
            GridRefresh.Execute(null);
        }

        async Task<bool> Load()
        {
            var source = new TaskCompletionSource<bool>();
            var service = new ReturnService();
            var result = await service.RetriveReturnPacking();
            // On success Items is replaced by a new collection, raising PropertyChanged so
            // bindings pick it up; on failure the server message is shown through a
            // WorkingIndicator and Items keeps its previous value.
            if (result.IsSuccessStatusCode)
            {
                var objlist = await result.Parse<List<PackingItemViewModel>>();
                Items = new ObservableCollection<PackingItemViewModel>(objlist);
                source.SetResult(true);
            } else
            {
                using (var working = new WorkingIndicator())
                {
                    working.Show("");
                    working.SetError(result.Message, TextAlignment.Center);
                }
                source.SetResult(false);
            }
            return await source.Task;
        }

        public ICommand GridRefresh
        {
            // Each read builds a new Command; IsRefreshing stays true until Load has been awaited.
            get => new Command(async () =>
            {
                IsRefreshing = true;
                await Load();
                IsRefreshing = false;
            });
        }

        public ICommand CreatePackingCommand
        {
            get => new Command(async () =>
            {
                var nextPage = new ReturnPage();
                // Subscribed before the push so that a save on the new page reloads this list and
                // pops ReturnPage off the navigation stack.
                nextPage.OnSaveChange += async (s, e) =>
                {
                    GridRefresh.Execute(null);
                    await Application.Current.MainPage.Navigation.PopAsync();
                };
                await Application.Current.MainPage.Navigation.PushAsync(nextPage);
            });
        }

        public ICommand UpdatePackageCommand
        { 
            get => new Command(() => {

            });
        }
    }
}
