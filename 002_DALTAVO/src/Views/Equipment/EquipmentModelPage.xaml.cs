/*
 * Shows a searchable list of the equipment models of one category and reports the model the user
 * taps. The constructor starts an async Load that fills Items from StockItemService and then keeps
 * the full list in _tmp. Each search text change runs SearchCommand, which filters _tmp by model
 * name or part number into a new Items collection. Tapping a row raises OnItemSelected, and the
 * subscriber decides what happens next.
 */
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Linq;
using DALTAVO.Services;
using DALTAVO.Model.CloseJob;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System;

namespace DALTAVO.Views.Equipment
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EquipmentModelPage : ContentPage, INotifyPropertyChanged
    {
        /// <summary>
        /// Full unfiltered list that searches filter from. Until Load finishes it is an empty
        /// collection.
        /// </summary>
        private ObservableCollection<EquipmentModel> _tmp = new ObservableCollection<EquipmentModel>();

        #region Property
        public event PropertyChangedEventHandler PropertyChanged;


        private bool _isRefreshing;
        public bool IsRefreshing
        {
            get { return _isRefreshing; }
            set
            {
                _isRefreshing = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("IsRefreshing"));
            }
        }

        private string _search;
        public string Search
        {
            get { return _search; }
            set
            {
                _search = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Search"));
            }
        }

        private ObservableCollection<EquipmentModel> _items;
        public ObservableCollection<EquipmentModel> Items
        {
            get { return _items; }
            set
            {
                _items = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Items"));
            }
        }

        public event EventHandler<EquipmentModel> OnItemSelected = (e, g) => { };
        #endregion

        /// <summary>
        /// The binding context is set before InitializeComponent so the XAML bindings resolve
        /// against this page.
        /// </summary>
        public EquipmentModelPage(string _type)
        {
            this.BindingContext = this;
            InitializeComponent();
            this.Items = new ObservableCollection<EquipmentModel>();
            this.Load(_type);
        }

        private async void Load(string type)
        {
            IsRefreshing = true;
            var service = new StockItemService();
            foreach (var i in await service.GetStockItem(type)) Items.Add(i);
            // _tmp now refers to the loaded collection. Searches then replace Items with new
            // collections, so _tmp keeps the full list.
            _tmp = this.Items;
            IsRefreshing = false;
        }

        private void ListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // The tapped item is reported, then the selection is cleared so the row loses its
            // highlight and the same row can be tapped again.
            if (e.Item == null) return;
            var item = e.Item as EquipmentModel;
            if (item != null) OnItemSelected?.Invoke(this, item);
            ((ListView)sender).SelectedItem = null;
        }

        public Command SearchCommand
        {
            get
            {
                // The search is case-insensitive. For example, "ab" matches a model named "XAB1"
                // or a part number "ab-20". Empty text matches every item, which brings back the
                // full list.
                return new Command(t =>
                {
                    if (t == null) return;
                    var page = t as EquipmentModelPage;
                    if (page != null)
                    {
                        string search = page.Search.ToLower();
                        var items = _tmp.Where(x => x.ModelName.ToLower().Contains(search) || x.PartNo.ToLower().Contains(search)).ToList();

                        this.Items = new ObservableCollection<EquipmentModel>(items);

                    }
                });
            }
        }

        private void SearchBar_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Passes this page as the parameter, so the filter reads the page's Search property
            // and not the event's new text.
            SearchCommand.Execute(this);
        }
    }
}
