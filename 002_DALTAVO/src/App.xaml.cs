/*
 * Loads a stored credential into the static Token when the app is constructed. On start it uses
 * that token to pick the first page, then compares the server's version code with the local one. A
 * non-empty token opens LandingPage and registers a push notification token in the background; an
 * empty one opens Login. ForceLogin can reinstate Login from anywhere. The static members are
 * app-wide state, and WebServiceWraper reads Token to send it as the Authorization header.
 */
using System;

using Xamarin.Forms;
using DALTAVO.Pages;
using DALTAVO.Services;
using System.Threading.Tasks;
using DALTAVO.Pages.Account;

namespace DALTAVO
{
    public partial class App : Application
    {
        static bool _wrongAcion = false;
        static bool _isSysAdmin = false;

        public static System.Uri Server
        {
            get{
                return new Uri("https://server.example");
            }
        }
        /// <summary>
        /// Null or empty means no stored login. CheckLogin reads it once at start, and the request
        /// wrappers read it for each call.
        /// </summary>
        public static string Token
        {
            get;
            set;            
        }
        public static bool WrongAction
        {
            get
            {
                return _wrongAcion;
            }
            set
            {
                _wrongAcion = value;
            }
        }

        public static bool IsSysAdmin
        {
            get
            {
                return _isSysAdmin; 
            }
            set
            {
                _isSysAdmin = value;
            }
        }

        public App()
        {
            InitializeComponent();
            // Must run in the constructor, before OnStart, because CheckLogin picks the first page
            // from Token.
            SetToken();
        }
        void SetToken()
        {
            var authentication = new AuthenticationService();
            Token = authentication.RetrieveCredentials();
        }

        public static async void RegisterNotificationToken()
        {
            // Runs on a pool thread from an async void method, so callers continue at once and
            // cannot await it. A null push token skips registration, and any exception from
            // getting or registering the token is caught and dropped.
            await Task.Run(() =>
            {
                try{
                    var pushNotificationService = new PushNotificationService();
                    var pushToken = pushNotificationService.GetNotificationToken();
                    if (pushToken != null)
                        pushNotificationService.RegisterNotificationToken(pushToken);
                }
                catch
                {
                }
            });
        }

        async Task<int?> CheckVersion()
        {
            var mobileManagement = new MobileManagementService();
            var newversion = await mobileManagement.ReadVersionCode(App.Token);
            var currentVersion = mobileManagement.ReadLocalVersionCode();
            // Nullable comparison: with local 5 and server 7 the update prompt appears. With a
            // null server value it never does.
            if (newversion.HasValue && currentVersion < newversion)
            {
                using (var indicator = new Helper.UI.WorkingIndicator())
                {                    
                    indicator.Show("");
                    indicator.SetInfo("พบเวอร์ชั่นใหม่ กรุณาอัพเดทก่อนใช้งานต่อ");
                    // Attached inside the using block, so the store opens when the indicator is
                    // hidden.
                    indicator.OnHide += (s, e) => mobileManagement.GotoStore();
                }
            }
            return newversion;
        }

        void CheckLogin()
        {
            if (!string.IsNullOrEmpty(Token))
            {
                RegisterNotificationToken();
                // Activator needs a public parameterless constructor on the page type.
                Page page = (Page)Activator.CreateInstance(typeof(LandingPage));
                MainPage = new NavigationPage(page);
            }
            else
            {
                Page page = (Page)Activator.CreateInstance(typeof(Login));
                MainPage = new NavigationPage(page);
            }
        }

        public static void ForceLogin()
        {
            // Replaces the root page, so any navigation history is discarded.
            Page page = (Page)Activator.CreateInstance(typeof(Login));
            Application.Current.MainPage = new NavigationPage(page);
        }
        
        protected async override void OnStart()
        {
            // The first page is set before the version check is awaited, so it shows while the
            // check runs. The returned version is not used here.
            CheckLogin();
            await CheckVersion();
        }

        protected override void OnSleep()
        {
        }

        protected override void OnResume()
        {
        }
    }
}
