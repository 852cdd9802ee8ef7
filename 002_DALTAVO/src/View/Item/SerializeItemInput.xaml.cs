/*
 * Xamarin.Forms content page whose layout is defined in XAML, compiled at build time and built on
 * construction.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DALTAVO.View.Item
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SerializeItemInput : ContentPage
    {
        public SerializeItemInput()
        {
            InitializeComponent();
        }
    }
}
