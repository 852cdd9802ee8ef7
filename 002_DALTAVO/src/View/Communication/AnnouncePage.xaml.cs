/*
 * Displays a list of communication messages and opens a PageView modally for whichever message is
 * tapped. The page binds to itself and owns the observable Items collection that the list view
 * shows. Its owner fills Items and shows or hides the activity indicator through IsLoading.
 */
using System;
using System.Collections.ObjectModel;
using DALTAVO.Model.CorpCommunication;
using DALTAVO.ViewModel.Communication;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DALTAVO.View.Communication
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class AnnouncePage : ContentPage
	{
        public ObservableCollection<CommunicationMessageViewModel> Items { get; set; }

		public AnnouncePage ()
		{
			InitializeComponent ();

            BindingContext = this;

            // Items is created once and set as ItemsSource, so later Add calls from the owning
            // page appear in the list without resetting the source.
            Items = new ObservableCollection<CommunicationMessageViewModel>();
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
            indicator.IsRunning = loading;
            indicator.IsVisible = loading;
            indicator.IsEnabled = loading;
        }
    }
}
