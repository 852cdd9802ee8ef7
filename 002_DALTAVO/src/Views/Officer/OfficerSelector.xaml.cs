/*
 * Officer search page: the constructor binds a new OfficerPickerViewModel, forwards its selection
 * changes out through OnSelected with this page as sender, and each search bar edit runs the view
 * model's SearchItemCommand.
 */
using DALTAVO.Models;
using DALTAVO.ViewModels.Picker;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DALTAVO.Views.Officer
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OfficerSelector : ContentPage
    {
        OfficerPickerViewModel vm;
        /// <summary>
        /// Starts as a no-op handler, so raising it works even with no subscribers.
        /// </summary>
        public event System.EventHandler<OfficerModel> OnSelected = (e, i) => { };

        public OfficerSelector()
        {
            InitializeComponent();
            vm = new OfficerPickerViewModel();
            vm.OnSelectionChange += Vm_OnSelectionChange;
            BindingContext = vm;
            this.SearchBar.Focus();
        }

        private void Vm_OnSelectionChange(object sender, OfficerModel e)
        {
            OnSelected?.Invoke(this, e);
        }

        private void SearchBar_TextChanged(object sender, TextChangedEventArgs e)
        {
            (this.BindingContext as OfficerPickerViewModel).SearchItemCommand.Execute(null);
        }
    }
}
