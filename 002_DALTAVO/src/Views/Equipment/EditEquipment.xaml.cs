/*
 * A page whose layout comes entirely from its compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DALTAVO.Views.Equipment
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EditEquipment : ContentPage
    {
        public EditEquipment()
        {
            InitializeComponent();
        }
	}
}
