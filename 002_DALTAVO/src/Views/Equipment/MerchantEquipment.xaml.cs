using DALTAVO.ViewModel.Equipment;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DALTAVO.Views.Equipment
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MerchantEquipment : ContentPage
    {
        public Guid OutboundRequestId { get; set; }
        public MerchantEquipment()
        {
            InitializeComponent();
            var _viewModel = new MerchantEquipmentViewModel();
            // The receive command runs on the view model before it becomes the BindingContext.
            _viewModel.ReceiveItemCommand.Execute(OutboundRequestId);
            BindingContext = _viewModel;
        }
    }
}
