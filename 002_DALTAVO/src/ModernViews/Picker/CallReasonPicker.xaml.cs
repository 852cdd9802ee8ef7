/*
 * Code-behind for a picker page that loads its XAML layout and sends each search-text change to
 * the bound view model's search command.
 */
using DALTAVO.ViewModels.Picker;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DALTAVO.ModernViews.Picker
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CallReasonPicker : ContentPage
    {
        public CallReasonPicker()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Runs on every text change, so each keystroke starts a new search.
        /// </summary>
        private void SearchBar_TextChanged(object sender, TextChangedEventArgs e)
        {
            (BindingContext as CallReasonPickerViewModel).SearchItemCommand.Execute(null);
        }
    }
}
