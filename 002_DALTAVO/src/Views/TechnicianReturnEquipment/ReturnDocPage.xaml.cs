/*
 * Code-behind for a list of return documents: it reloads items through its bound view model on
 * each appearance, passes search text to it, and opens a detail page when a row is tapped.
 */
using DALTAVO.Models.EquipmentReturn;
using DALTAVO.ViewModels.TechnicianReturn;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DALTAVO.Views.TechnicianReturnEquipment
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ReturnDocPage : ContentPage
    {
        public ReturnDocPage()
        {
            InitializeComponent();
            Appearing += ReturnDocPage_Appearing;
        }

        private async void ReturnDocPage_Appearing(object sender, EventArgs e)
        {
            // This runs on every appearance, including the return from the detail page, and needs
            // the binding context to be a TechnicianReturnDocsViewModel.
            await (this.BindingContext as TechnicianReturnDocsViewModel).ExecuteLoadItemsCommand();
        }

        private async void ListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            if (e.Item == null) return;

            var item = e.Item as EquipmentReturnDocModel;

            // The detail page gets only the document id, and the document number becomes its
            // title.
            await Navigation.PushAsync(new ReturnDocDetailPage(item.MaterialReturnDocId) { Title = item.MaterialReturnDocNo});

            // Manually deselect item.
            (sender as ListView).SelectedItem = null;
        }

        /// <summary>
        /// Each text change passes the whole new text to Search.
        /// </summary>
        private void SearchBar_TextChanged(object sender, TextChangedEventArgs e)
        {
            (this.BindingContext as TechnicianReturnDocsViewModel).Search(e.NewTextValue);
        }
    }
}
