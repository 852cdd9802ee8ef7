/*
 * Contract for logging in, logging out with the session token, and saving, retrieving and deleting
 * stored credentials.
 */
using DALTAVO.ViewModel;
using System.Threading.Tasks;

namespace DALTAVO.Interface {
    public interface IAuthenticationService {
        Task<ResponseServiceViewModel> Login(object sender, UserAuthenticationViewModel user);
        Task<bool> Logout(object sender, string Token);
        void SaveCredentials(UserAuthenticationViewModel user);
        string RetrieveCredentials();
        void DeleteCredentials();
        UserAuthenticationViewModel GetUser();
    }
}
