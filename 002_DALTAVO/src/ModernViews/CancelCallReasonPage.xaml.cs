/*
 * Code-behind for a page that loads its XAML, hides the navigation bar and ignores the hardware
 * back button.
 */
using DALTAVO.ViewModels;
using DALTAVO.ViewModels.CloseJob;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DALTAVO.ModernViews
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class CancelCallReasonPage : ContentPage
	{
		public CancelCallReasonPage()
		{
			InitializeComponent();
			NavigationPage.SetHasNavigationBar(this, false);
		}

		protected override bool OnBackButtonPressed()
		{
			// Returning true marks the back press as handled, so the page is not popped.
			return true;
		}
	}

}
