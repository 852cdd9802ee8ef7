/*
 * Shows the details of one returned item. The constructor keeps the given item, and each time the
 * page appears, its model name, part number, serial number and both quantities are copied into the
 * page's labels.
 */
using Plugin.Media;
using Plugin.Media.Abstractions;
using Plugin.Share;
using System.Runtime.CompilerServices;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Acr.UserDialogs;
using DALTAVO.Model;
using DALTAVO.ViewModel;
namespace DALTAVO.Pages.Return
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ReturnItemPackageDetail : ContentPage
    {
        ActionReturnItemModel _item;

        public ReturnItemPackageDetail(ActionReturnItemModel item)
        {
            InitializeComponent();
            
            _item = item;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // The labels are filled here rather than in the constructor, so they are set again
            // each time the page reappears. The item and its Item must both be non-null.
            lblModelName.Text = _item.Item.ModelName;
            lblPartNo.Text = _item.Item.PartNo;
            lblQty.Text = _item.Item.Qty.ToString();
            lblSerialNo.Text = _item.Item.SerialNo;
            lblQtyReceived.Text = _item.Item.QtyReceived.ToString();
        }
    }
}
