using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using DALTAVO.Droid.Services;
using DALTAVO.Interface;
using Plugin.CurrentActivity;
using Xamarin.Forms;

namespace DALTAVO.Droid
{
    /// <summary>
    /// Started by SplashScreen. Platform services are registered before the App is created, because
    /// the App constructor already reads the stored login.
    /// </summary>
    [Activity(Label = "DALTAVO", Icon = "@drawable/ic_launcher", MainLauncher = false, ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation)]
    public class MainActivity : global::Xamarin.Forms.Platform.Android.FormsAppCompatActivity
    {
        /// <summary>Request code of the notification's pending intent, and the notification id.</summary>
        internal const int NOTIFICATION_ID = 1000;
        internal const string CHANNEL_ID = "daltavo_notification";
        const int SCAN_REQUEST = 100;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            CrossCurrentActivity.Current.Init(this, bundle);
            global::Xamarin.Forms.Forms.Init(this, bundle);

            DependencyService.Register<IAuthenticationService, DroidLoginService>();
            DependencyService.Register<IInteractiveService, DroidInteractiveService>();
            DependencyService.Register<INetworkConnectivityService, DroidNetworkConnectivityService>();
            DependencyService.Register<ILocationService, DroidLocationService>();
            DependencyService.Register<INotificationService, DroidNotificastionService>();
            DependencyService.Register<ISQLiteDb, DroidSQLiteDb>();
            DependencyService.Register<IApplicationMethod, DroidApplicationMethod>();
            DependencyService.Register<IBarcodeService, DroidBarcodeService>();
            DependencyService.Register<IFileService, DroidFileService>();
            DependencyService.Register<IImageProcessingService, DroidImageProcessingService>();

            CreateNotificationChannel();

            LoadApplication(new App());
        }

        void CreateNotificationChannel()
        {
            if (Build.VERSION.SdkInt < BuildVersionCodes.O)
                return;
            var channel = new NotificationChannel(CHANNEL_ID, "DALTAVO", NotificationImportance.Default);
            var notificationManager = (NotificationManager)GetSystemService(NotificationService);
            notificationManager.CreateNotificationChannel(channel);
        }

        /// <summary>
        /// The barcode scanner's answer goes to DroidBarcodeService, which waits for it; a cancelled
        /// scan is sent too, with no text, so that wait ends.
        /// </summary>
        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            if (requestCode == SCAN_REQUEST)
            {
                MessagingCenter.Send(new BarcodeScanResult
                {
                    Text = resultCode == Result.Ok ? data?.GetStringExtra("SCAN_RESULT") : null,
                    BarcodeFormat = data?.GetStringExtra("SCAN_RESULT_FORMAT")
                }, "zxing");
            }
        }
    }
}
