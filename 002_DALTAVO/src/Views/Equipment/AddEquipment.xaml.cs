/*
 * Lets the user pick equipment of a given type. A tap opens a modal picker page built from Type,
 * and the item it reports is stored in Item, whose setter raises PropertyChanged so bound controls
 * refresh.
 */
using DALTAVO.Model.CloseJob;
using System;
using System.ComponentModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DALTAVO.Views.Equipment
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AddEquipment: ContentPage,INotifyPropertyChanged
    {
        private EquipmentModel _item;
        private string _type;

        public event PropertyChangedEventHandler PropertyChanged;

        public EquipmentModel Item
        {
            get { return _item; }
            set
            {
                _item = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Item"));
            }
        }

        public string Type
        {
            get { return _type; }
            set
            {
                _type = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Type"));
            }
        }

        public AddEquipment(string type)
        {
            InitializeComponent();
            this.Type = type;
            // Binding to the page itself lets the XAML read Type and Item directly and follow
            // their PropertyChanged notifications.
            this.BindingContext = this;
        }

        private async void SelectTapped_Handler(object sender, EventArgs e)
        {
            var page = new EquipmentModelPage(this.Type);
            // Each tap builds a fresh picker and subscribes before pushing it, so a selection is
            // never missed.
            page.OnItemSelected += new EventHandler<EquipmentModel>( async (s, arg) =>
            {
                this.Item = arg;

                await Navigation.PopModalAsync();
            });
            await Navigation.PushModalAsync(page);
        }
    }
}
