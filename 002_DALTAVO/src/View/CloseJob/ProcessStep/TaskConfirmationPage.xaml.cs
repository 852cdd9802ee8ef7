/*
 * Code-behind for a close-job step page whose only job is building its compiled XAML layout; it
 * has no handlers or state.
 */
using Acr.UserDialogs;
using DALTAVO.Helper.UI;
using DALTAVO.Services;
using DALTAVO.ViewModel;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Plugin.Share;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DALTAVO.View.CloseJob.ProcessStep
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TaskConfirmationPage : ContentPage
	{
		public TaskConfirmationPage ()
		{
			InitializeComponent ();
		}
	}
}
