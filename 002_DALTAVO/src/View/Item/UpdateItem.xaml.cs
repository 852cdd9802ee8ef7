/*
 * Xamarin.Forms page code-behind with no behaviour of its own beyond building its compiled XAML
 * layout.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DALTAVO.View.Item
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UpdateItem : ContentPage
    {
        public UpdateItem()
        {
            InitializeComponent();
        }
    }
}
