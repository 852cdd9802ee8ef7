/*
 * Page that only loads its XAML layout; its constructor adds no behavior of its own.
 */
using DALTAVO.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DALTAVO.Views.Apps
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CheckInPage : ContentPage
    {
        public CheckInPage()
        {
            InitializeComponent();
        }
    }
}
