/*
 * Builds an about page whose constructor asks the platform's IInteractiveService for the app's
 * version name and code, then writes them into two labels.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using DALTAVO.Interface;

namespace DALTAVO.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class About : ContentPage
    {
        private string _appVersion = string.Empty;
        public string AppVersion
        {
            get{ return _appVersion;}
            set
            {
                _appVersion = value;
                OnPropertyChanged(nameof(AppVersion));
            }
        }

        public About()
        {
            InitializeComponent();

            // Both values come from the platform implementation registered with DependencyService.
            var versionName = DependencyService.Get<IInteractiveService>().GetVersionName();
            var versionCode = DependencyService.Get<IInteractiveService>().GetVersionCode();

            // The year is read from the device clock when the page is built.
            txtVersion.Text = $"Version {versionName} ©{DateTime.Now.Year} Mirivio Company Limited.";
            txtVersionCode.Text = $"Application Code {versionCode}";
        }

    }
}
