/*
 * Signs in against a token endpoint and keeps the resulting session in Xamarin.Auth's AccountStore
 * under the service id "mIOS". Login posts the credentials as a form and wraps the outcome in a
 * ResponseServiceViewModel. SaveCredentials stores a user's token and profile, which
 * RetrieveCredentials and GetUser later read back. Logout sends that stored token, and
 * DeleteCredentials removes the stored account.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using DALTAVO.Interface;
using DALTAVO.ViewModel;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Xamarin.Auth;
using Xamarin.Forms;
using System.Net.Http;
using Xamarin.Forms.Internals;
using System.Net.Http.Headers;
using Plugin.CurrentActivity;
using Newtonsoft.Json;

namespace DALTAVO.Droid
{
    public class DroidLoginService : IAuthenticationService
    {

        public void DeleteCredentials()
        {
            // Only the first account stored for "mIOS" is considered, here and in the readers
            // below. If none exists, nothing is deleted.
            Account account = AccountStore.Create(CrossCurrentActivity.Current.Activity).FindAccountsForService("mIOS").FirstOrDefault();
            if (account != null)
            {
                AccountStore.Create(CrossCurrentActivity.Current.Activity).Delete(account,"mIOS");
            }
        }

        /// <summary>
        /// Returns an empty view model when no account is stored. The keys read here must match
        /// those written by SaveCredentials, because a missing key makes the dictionary indexer
        /// throw.
        /// </summary>
        public UserAuthenticationViewModel GetUser()
        {
            UserAuthenticationViewModel user = new UserAuthenticationViewModel();
            Account account = AccountStore.Create(CrossCurrentActivity.Current.Activity).FindAccountsForService("mIOS").FirstOrDefault();
            if (account != null)
            {
                user.username = account.Username;
                user.Fullname = account.Properties["fullName"];
                user.OrganizationName = account.Properties["organization"];
                user.Position = account.Properties["position"];

            }

            return user;
        }

        /// <summary>
        /// Posts username, password and grant_type as form-urlencoded content. On success the JSON
        /// body becomes a UserAuthenticationViewModel with the submitted username and password
        /// copied onto it, and Code is OK. On 400 the body is parsed as ErrorLoginViewModel and
        /// Code is BadRequest. Any other status leaves Data and Code unset by this method.
        /// </summary>
        public async Task<ResponseServiceViewModel> Login(object sender, UserAuthenticationViewModel user)
        {
            ResponseServiceViewModel result = new ResponseServiceViewModel();
            string TokenEndpoint = Conf.Route("https://service.example/token");
            var _destinationList = new List<KeyValuePair<string, string>>();
            _destinationList.Add(new KeyValuePair<string, string>("username", user.username));
            _destinationList.Add(new KeyValuePair<string, string>("password", user.password));
            _destinationList.Add(new KeyValuePair<string, string>("grant_type", user.grant_type));
            HttpContent httpContent = new FormUrlEncodedContent(_destinationList);

            var httpClient = new HttpClient();
            var httpResponse = await httpClient.PostAsync(TokenEndpoint, httpContent);

            if (httpResponse.IsSuccessStatusCode)
            {
                var userauth = JsonConvert.DeserializeObject<UserAuthenticationViewModel>(await httpResponse.Content.ReadAsStringAsync());
                userauth.username = user.username;
                userauth.password = user.password;
                result.Data = userauth;
                result.Code = HttpStatusCode.OK;
            }
            else
            {
                if (httpResponse.StatusCode == HttpStatusCode.BadRequest) {
                    var error = JsonConvert.DeserializeObject<ErrorLoginViewModel>(await httpResponse.Content.ReadAsStringAsync());
                    result.Data = error;
                    result.Code = HttpStatusCode.BadRequest;
                }
                
            }

            return result;
        }

        /// <summary>
        /// Sends the token as the raw Authorization header value, so it must already carry its
        /// scheme, as SaveCredentials stores it. Returns true only for a success status.
        /// </summary>
        public async Task<bool> Logout(object sender, string Token)
        {
            bool result = false;
            string LogoutUrl = Conf.Route("https://service.example/api/account/logout");
            var client = new HttpClient(new HttpClientHandler());
            client.DefaultRequestHeaders.Add("Authorization", Token);
            var response = await client.PostAsync(LogoutUrl, null);
            if (response.IsSuccessStatusCode)
            {
                result = true;
            }
            return result;
        }

        public string RetrieveCredentials()
        {
            string token = null;
            Account account = AccountStore.Create(CrossCurrentActivity.Current.Activity).FindAccountsForService("mIOS").FirstOrDefault();
            if (account != null)
            {
                token = account.Properties["token"];

            }

            return token;
        }

        /// <summary>
        /// The token property joins token_type and access_token with a space, for example "bearer
        /// abc123"; that is the value RetrieveCredentials returns.
        /// </summary>
        public void SaveCredentials(UserAuthenticationViewModel user)
        {
            Account account = new Account
            {
                Username = user.username
            };
            account.Properties.Add("token", user.token_type + " " + user.access_token);
            account.Properties.Add("userName", user.username);
            account.Properties.Add("fullName", user.Fullname);
            account.Properties.Add("expires", user.expires);
            account.Properties.Add("position", user.Position);
            account.Properties.Add("organization", user.OrganizationName);
            AccountStore.Create(CrossCurrentActivity.Current.Activity).Save(account, "mIOS");
        }
        
    }
}
