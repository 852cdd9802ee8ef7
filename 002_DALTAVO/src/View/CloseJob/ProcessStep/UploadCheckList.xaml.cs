/*
 * Code-behind for a close-job checklist step page: the constructor only builds the compiled XAML
 * layout, and no events or fields are handled here.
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
    public partial class UploadCheckList : ContentPage
    {
        public UploadCheckList()
        {
            InitializeComponent();
        }
    }
}
