/*
 * Opens the returns list page, where tapping the add image pushes a new ReturnAddPackage page onto
 * the navigation stack.
 */
using System;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Plugin.Share;
using System.Runtime.CompilerServices;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Acr.UserDialogs;
using DALTAVO.Model;
using DALTAVO.ViewModel;
namespace DALTAVO.Pages.Return
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ReturnList : ContentPage
	{
		public ReturnList ()
		{
			InitializeComponent ();

            // The tap recognizer is attached once, in the constructor. Each tap builds a fresh add
            // page instead of reusing one.
            var tap2 = new TapGestureRecognizer();
            tap2.Tapped += ImageScan_Tapped;
            imgAddReturn.GestureRecognizers.Add(tap2);
        }

        async void ImageScan_Tapped(object sender, EventArgs e)
        {
            await this.Navigation.PushAsync(new ReturnAddPackage());
        }
    }
}
