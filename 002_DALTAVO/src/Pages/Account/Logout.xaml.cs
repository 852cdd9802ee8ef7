/*
 * Signs the user out each time the page appears: it passes App.Token to the authentication
 * service's logout call, then clears stored credentials and pushes a fresh Login page.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using DALTAVO.Services;
using DALTAVO.Model;

using Newtonsoft.Json.Linq;
using Newtonsoft.Json;

namespace DALTAVO.Pages.Account
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Logout : ContentPage
    {
        
        public Logout()
        {
            InitializeComponent();
            
            NavigationPage.SetHasNavigationBar(this, false);


        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Process is not awaited, so OnAppearing returns before the logout finishes.
            Process();
        }

        private async void Process()
        {

            AuthenticationService authen = new AuthenticationService();

            // Both branches do the same work, so a failed server logout still clears local
            // credentials and returns to Login.
            if (await authen.Logout(Token: App.Token))
            {
                authen.DeleteCredentials();
                await Navigation.PushAsync(new Login());
            }
            else
            {
                authen.DeleteCredentials();
                await Navigation.PushAsync(new Login());
            }
        }
    }
}
