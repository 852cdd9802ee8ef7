/*
 * Wraps the IAuthenticationService implementation registered with DependencyService, looking it up
 * again on every call and forwarding credential storage, user lookup, login and logout to it.
 * Login first checks connectivity. On an OK response it saves the returned user through
 * SaveCredentials and clears App.WrongAction. Logout with only a token passes this object as the
 * sender to the registered service.
 */
using System.Threading.Tasks;
using DALTAVO.CommonLibrary.Network;
using DALTAVO.Interface;
using DALTAVO.Messages;
using DALTAVO.ViewModel;
using Xamarin.Forms;

namespace DALTAVO.Services
{
    public class AuthenticationService : IAuthenticationService
    {
        public void DeleteCredentials()
        {
            var authenService = DependencyService.Get<IAuthenticationService>();
            authenService.DeleteCredentials();
        }

        public UserAuthenticationViewModel GetUser()
        {
            var authenService = DependencyService.Get<IAuthenticationService>();
            return authenService.GetUser();
        }

        /// <summary>
        /// With no connection it shows ErrorMessage.NOT_CONNECT and returns null without calling
        /// the service. Otherwise it returns the service response as is, whatever its code.
        /// </summary>
        public async Task<ResponseServiceViewModel> Login(object sender, UserAuthenticationViewModel authen)
        {
            using (var network = new NetworkConnectivity())
            {
                if (!network.IsConnected)
                {
                    MessageService.Show(ErrorMessage.NOT_CONNECT);
                    return null;
                }
                var authenService = DependencyService.Get<IAuthenticationService>();
                var response = await authenService.Login(sender, authen);
                if (response != null && response.Code == System.Net.HttpStatusCode.OK)
                {
                    // On an OK response, Data must hold a UserAuthenticationViewModel, or this
                    // cast throws InvalidCastException.
                    var item = (UserAuthenticationViewModel)response.Data;
                    this.SaveCredentials(item);
                    App.WrongAction = false;
                }

                return response;
            }
        }

        public async Task<bool> Logout(string Token)
        {
            return await DependencyService.Get<IAuthenticationService>().Logout(this, Token);
        }
        /// <summary>
        /// Only the single-argument overload is usable on this wrapper; this one always throws
        /// NotSupportedException.
        /// </summary>
        public Task<bool> Logout(object sender, string Token)
        {
            throw new System.NotSupportedException();
        }

        public string RetrieveCredentials()
        {
            var authenService = DependencyService.Get<IAuthenticationService>();
            return authenService.RetrieveCredentials();
        }

        public void SaveCredentials(UserAuthenticationViewModel user)
        {
            var authenService = DependencyService.Get<IAuthenticationService>();
            authenService.SaveCredentials(user);
        }
    }
}
