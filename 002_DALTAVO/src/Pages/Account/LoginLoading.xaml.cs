/*
 * Signs a user in while this page is shown: the constructor passes the credentials to Process,
 * which calls AuthenticationService.Login. An OK reply stores the admin flag and combined token on
 * App, registers for notifications and pushes LandingPage. A BadRequest reply shows the server's
 * error description and pops back to the previous page.
 */
using DALTAVO.Services;
using DALTAVO.ViewModel;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DALTAVO.Pages.Account
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginLoading : ContentPage
    {
        private readonly string _username;
        private readonly string _password; 

        public LoginLoading(string username, string password)
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
            _username = username;
            _password = password; 
            // Process is async void and is not awaited, so the constructor returns at its first
            // await.
            Process(this, _username, _password);
        }

        /// <summary>
        /// Returns the popped page, or null when popping throws.
        /// </summary>
        public async Task<Page> DoPopAsync()
        {
            try
            {
                return await Navigation.PopAsync();
            }
            catch
            {
                return null;
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }
        async void Process(System.Object sender, string username, string password)
        {
            AuthenticationService authenticationService = new AuthenticationService();
            UserAuthenticationViewModel userAuthen = new UserAuthenticationViewModel();
            userAuthen.username = username;
            userAuthen.password = password;
            ResponseServiceViewModel result = await authenticationService.Login(this, userAuthen);
            // Any status other than OK or BadRequest matches neither branch, and this page stays
            // displayed.
            if (result.Code == System.Net.HttpStatusCode.OK)
            {
                userAuthen = (UserAuthenticationViewModel)result.Data;
                App.IsSysAdmin = userAuthen.OrganizationName == "Software Development";
                // Joins type and token with one space, e.g. "Bearer" and "abc" give "Bearer abc".
                App.Token = userAuthen.token_type + " " + userAuthen.access_token;
                App.RegisterNotificationToken();
                await Navigation.PushAsync(new LandingPage());
            }
            else if(result.Code == System.Net.HttpStatusCode.BadRequest)
            {
                ErrorLoginViewModel vewModelErr = (ErrorLoginViewModel)result.Data;
                await DisplayAlert("Login Fail", vewModelErr.error_description, "OK");
                try
                {
                    await DoPopAsync();
                }
                catch
                {
                }
            }
        }
    }
}
