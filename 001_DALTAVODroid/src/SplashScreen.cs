/*
 * Launcher activity that shows the splash theme, blocks the UI thread for one second, then starts
 * MainActivity. NoHistory keeps it out of the back stack.
 */
using Android.App;
using Android.OS;

namespace DALTAVO.Droid
{
    [Activity(Label = "DALTAVO", MainLauncher = true, Theme = "@style/Theme.Splash", NoHistory = true, Icon = "@drawable/ic_launcher")]
    public class SplashScreen : Activity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            Java.Lang.Thread.Sleep(1000);
            StartActivity(typeof(MainActivity));
        }
    }
}
