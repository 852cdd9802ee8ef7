/*
 * Code-behind for a page that loads its XAML layout and stops the hardware back button from
 * leaving it.
 */
using DALTAVO.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DALTAVO.ModernViews
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VerifyTerminalIdPage : ContentPage
    {
        public VerifyTerminalIdPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Returning true marks the back press as handled, so no navigation happens.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            return true;
        }
    }
}
