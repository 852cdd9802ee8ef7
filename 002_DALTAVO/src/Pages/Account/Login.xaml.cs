/*
 * Sign-in screen: building it clears stored credentials and hides the navigation bar, and the
 * button hands the typed user name and password to a LoginLoading page it pushes. Back presses
 * open an exit prompt instead of popping the page.
 */
using Newtonsoft.Json;

using System;
using System.Net.Http;
using System.Net.Http.Headers;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using DALTAVO.Services;
using DALTAVO.Model;

namespace DALTAVO.Pages.Account
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Login : ContentPage
    {
        /// <summary>
        /// While true, OnBackButtonPressed returns true, which consumes the back press so the page
        /// stays and only the exit prompt can leave.
        /// </summary>
        bool _canClose = true;

        public Login()
        {
            InitializeComponent();

            // Credentials are cleared on every construction, so arriving here, including from
            // Logout, leaves the user signed out.
            AuthenticationService AuthService = new AuthenticationService();
            AuthService.DeleteCredentials();

            NavigationPage.SetHasNavigationBar(this, false);

        }

        private void Button_Clicked(object sender, EventArgs e)
        {
            Submit();
        }

        private async void Submit()
        {
            string username = txtUser.Text;
            string password = txtPass.Text;

            // The alert shows only when both fields are blank; if either has text, LoginLoading
            // receives both values.
            if (string.IsNullOrWhiteSpace(username) && string.IsNullOrWhiteSpace(password))
            {

                indicator.IsVisible = false;
                btnLogin.IsEnabled = true;
                await DisplayAlert("Login Fail", "Please input user name or password.", "OK");

            }
            else
            {
                var auth = new LoginLoading(username, password);
                await Navigation.PushAsync(auth);
            }
        }

        protected override bool OnBackButtonPressed()
        {
            if (_canClose)
            {
                ShowExitDialog();
            }
            return _canClose;
        }

        private async void ShowExitDialog()
        {
            // The app closes only when the accept button is chosen.
            if (await DisplayAlert("ออกจากโปรแกรม", "ต้องการออกจากโปรแกรมหรือไม่", "ตกลง", "ยกเลิก"))
            {
                ApplicationMethod app = new ApplicationMethod();
                app.CloseApp();
            }
        }

        private void txtUser_Completed(object sender, EventArgs e)
        {

        }

        private void txtPass_Completed(object sender, EventArgs e)
        {

        }
    }
}
