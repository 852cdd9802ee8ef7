/*
 * Login form input: user name, password and a remember-me flag.
 */
namespace DALTAVO.ViewModel
{
    public class UserLoginViewModel
    {
        public string Username { get; set; }
        public string Password { get; set; }
        public bool RememberMe { get; set; }
    }
}
