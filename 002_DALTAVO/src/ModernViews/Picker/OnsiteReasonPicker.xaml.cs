/*
 * Builds its own view model for one job and passes that view model's selection event on, with the
 * page as sender. Callers subscribe to the page and never touch the view model.
 */
using System;
using DALTAVO.Model.CloseJob;
using DALTAVO.ViewModels.Picker;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DALTAVO.ModernViews.Picker
{
    /// <summary>
    /// Lists the on-site reasons (solutions) of one job; picking a row raises OnSelectionChange.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OnsiteReasonPicker : ContentPage
    {
        public event EventHandler<OffOnSiteReasonModel> OnSelectionChange;

        public OnsiteReasonPicker(Guid outboundRequestId)
        {
            var vm = new OnsiteReasonPickerViewModel(outboundRequestId);
            vm.OnSelectionChange += (s, e) => OnSelectionChange?.Invoke(this, e);
            // The binding context is set before InitializeComponent, so the XAML bindings bind to
            // the view model as they are created.
            BindingContext = vm;
            InitializeComponent();
        }

        /// <summary>
        /// Each text change reruns the view model's search command with no parameter.
        /// </summary>
        private void SearchBar_TextChanged(object sender, TextChangedEventArgs e)
        {
            (BindingContext as OnsiteReasonPickerViewModel).SearchItemCommand.Execute(null);
        }
    }
}
