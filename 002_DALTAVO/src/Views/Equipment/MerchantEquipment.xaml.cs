/*
 * Page whose constructor installs a new MerchantEquipmentViewModel as binding context; each
 * assignment to OutboundRequestId stores the id and passes it to that view model's receive-item
 * command.
 */
using DALTAVO.ViewModel.Equipment;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DALTAVO.Views.Equipment
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MerchantEquipment : ContentPage
    {
        private Guid _outboundRequestId;
        public Guid OutboundRequestId
        {
            get { return _outboundRequestId; }
            // If the binding context has been replaced by another type, the cast yields null and
            // the command is skipped.
            set
            {
                _outboundRequestId = value;
                (BindingContext as MerchantEquipmentViewModel)?.ReceiveItemCommand.Execute(value);
            }
        }
        public MerchantEquipment()
        {
            InitializeComponent();
            var _viewModel = new MerchantEquipmentViewModel();
            // The receive command runs on the view model when OutboundRequestId is set.
            BindingContext = _viewModel;
        }
    }
}
