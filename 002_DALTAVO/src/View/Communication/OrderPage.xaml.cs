/*
 * Shows communication messages in a list and opens a tapped message in a modal page that renders
 * it. Items is the list's source, so adding or removing entries updates the list, and IsLoading
 * shows or hides the activity indicator.
 */
using DALTAVO.View.Communication;
using DALTAVO.ViewModel.Communication;
using System.Collections.ObjectModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DALTAVO.View.Communication
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OrderPage : ContentPage
    {
        public ObservableCollection<CommunicationMessageViewModel> Items { get; set; }

        public OrderPage()
        {
            InitializeComponent();

            Items = new ObservableCollection<CommunicationMessageViewModel>();

            // Binding the page to itself lets the XAML bindings reach Items and the page's other
            // properties.
            BindingContext = this;
            listView.ItemsSource = Items;
            listView.ItemTapped += ListView_ItemTapped;
        }

        private async void ListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            var item = e.Item as CommunicationMessageViewModel;
            await Navigation.PushModalAsync(new PageView(item));
        }

        public void IsLoading(bool loading)
        {
            this.indicator.IsRunning = loading;
            this.indicator.IsVisible = loading;
            this.indicator.IsEnabled = loading;
        }
    }
}
