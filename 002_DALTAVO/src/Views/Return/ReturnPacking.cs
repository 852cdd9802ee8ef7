/*
 * Code-behind for a compiled XAML content page; its constructor only builds the page from its
 * markup.
 */
using DALTAVO.Views.Return.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DALTAVO.Views.Return
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ReturnPacking : ContentPage
    {
        public ReturnPacking()
        {
            InitializeComponent();
        }
    }
}
