/*
 * Builds the delivery screen as a tabbed page whose two tabs, DeliveryList and DeliveryDone, are
 * titled and added before InitializeComponent.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DALTAVO.Pages.Delivery
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DeliveryPage : TabbedPage
    {
        public DeliveryPage()
        {
            Children.Add(new DeliveryList { Title = "Delivery List" });
            Children.Add(new DeliveryDone { Title = "Delivery Done" });
            InitializeComponent();
        }
    }
}
