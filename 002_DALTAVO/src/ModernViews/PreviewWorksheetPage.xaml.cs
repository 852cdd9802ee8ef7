/*
 * Shows a worksheet preview for one outbound request, with the navigation bar hidden.
 */
using System.Runtime.CompilerServices;
using Xamarin.Forms;
using System;
using DALTAVO.ViewModels.CloseJob;
using Xamarin.Forms.Xaml;

namespace DALTAVO.ModernViews
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class PreviewWorksheetPage : ContentPage
	{
		public PreviewWorksheetPage (Guid outboundRequestId)
		{
			InitializeComponent ();

            NavigationPage.SetHasNavigationBar(this, false);

            // Each page gets its own view model built from the request id, and the XAML bindings
            // resolve against it.
            this.BindingContext = new PreviewWorksheetViewModel(outboundRequestId);
		}
	}
}
