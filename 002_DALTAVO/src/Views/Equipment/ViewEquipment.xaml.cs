/*
 * Page that only loads its compiled XAML layout, with no further code-behind logic.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DALTAVO.Views.Equipment
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ViewEquipment : ContentPage
    {
        public ViewEquipment()
        {
            InitializeComponent();
        }
    }
}
