/*
 * Lists communication messages and opens a tapped one full-screen as a modal PageView. Items
 * starts empty and is bound to listView, so callers fill it, and IsLoading shows or hides the busy
 * indicator.
 */
using DALTAVO.ViewModel.Communication;
using System;
using System.Collections.ObjectModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DALTAVO.View.Communication
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class PolicyPage : ContentPage
	{
		public PolicyPage ()
		{
			InitializeComponent ();
            // Items is created before the binding context and ItemsSource are set, because both
            // point at it.
            Items = new ObservableCollection<CommunicationMessageViewModel>();

            BindingContext = this;

            listView.ItemsSource = Items;
            listView.ItemTapped += ListView_ItemTapped;
        }

        public ObservableCollection<CommunicationMessageViewModel> Items { get; set; }

        private async void ListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // The "as" cast yields null for any other item type, and that null goes to PageView
            // unchanged.
            CommunicationMessageViewModel item = e.Item as CommunicationMessageViewModel;

            await Navigation.PushModalAsync(new PageView(item));
        }

        public void IsLoading(bool loading)
        {
            // One flag drives all three properties, so the indicator is hidden entirely when not
            // loading.
            indicator.IsRunning = loading;
            indicator.IsVisible = loading;
            indicator.IsEnabled = loading;
        }
	}
}
