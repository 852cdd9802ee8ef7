/*
 * Page showing one return document, bound to a view model built from that document's ID; list taps
 * clear the selection afterwards.
 */
using System;

using DALTAVO.ViewModels.TechnicianReturn;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DALTAVO.Views.TechnicianReturnEquipment
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ReturnDocDetailPage : ContentPage
    {
        public ReturnDocDetailPage(Guid materialReturnDocId)
        {
            InitializeComponent();
            var viewModel = new TechnicianReturnDocDetailsViewModel(materialReturnDocId);
            BindingContext = viewModel;
        }

        private void ListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            var item = sender as ListView;
            // Clearing the selection removes the highlight, so a row never stays selected after
            // being tapped.
            item.SelectedItem = null;           
        }
    }
}
