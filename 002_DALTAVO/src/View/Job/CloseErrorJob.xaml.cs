/*
 * Shows a page whose content comes entirely from its XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DALTAVO.View.Job
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class CloseErrorJob : ContentPage
	{
		public CloseErrorJob ()
		{
			InitializeComponent ();
		}
	}
}
