/*
 * Android side of the interactive-service contract. It reads this package's version code and name,
 * opens the app's store listing, copies text to the clipboard and shows short toasts. Every member
 * goes through the activity tracked by CrossCurrentActivity, not through this class's own Activity
 * base. A foreground activity must therefore exist whenever any of them is called.
 */
using Android.App;
using Android.Content;

using Android.Net;
using Android.Widget;
using DALTAVO.Interface;
using Plugin.CurrentActivity;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace DALTAVO.Droid
{
    class DroidInteractiveService : Activity, IInteractiveService
    {
        public Task<string> GetStoreVersion()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Asks the package manager about this app's own package with no extra flags (0);
        /// GetVersionName reads the same package info.
        /// </summary>
        public int GetVersionCode()
        {
            return CrossCurrentActivity.Current.Activity.PackageManager.GetPackageInfo(CrossCurrentActivity.Current.Activity.PackageName, 0).VersionCode;
        }

        public string GetVersionName()
        {
            return CrossCurrentActivity.Current.Activity.PackageManager.GetPackageInfo(CrossCurrentActivity.Current.Activity.PackageName, 0).VersionName;
        }

        /// <summary>
        /// Tries the market: scheme first. If opening it throws ActivityNotFoundException, it falls
        /// back to the https store page for the same package id.
        /// </summary>
        public void GotoStore()
        {
            try
            {
                var intent = new Intent(Intent.ActionView, Android.Net.Uri.Parse("market://details?id=" + CrossCurrentActivity.Current.Activity.PackageName));
                Device.OpenUri(new System.Uri("market://details?id=" + CrossCurrentActivity.Current.Activity.PackageName));
            }
            catch (ActivityNotFoundException)
            {
                var intent = new Intent(Intent.ActionView, Android.Net.Uri.Parse("http://play.google.com/store/apps/details?id=" + CrossCurrentActivity.Current.Activity.PackageName));
                Device.OpenUri(new System.Uri("https://play.google.com/store/apps/details?id=" + CrossCurrentActivity.Current.Activity.PackageName));
            }
        }


        /// <summary>
        /// Wraps the text as a Java string, uses it as both the clip label and the plain-text
        /// content, and then replaces the primary clip.
        /// </summary>
        public void SetClipboard(string text)
        {
            var clipboardManager = CrossCurrentActivity.Current.Activity.GetSystemService(Android.Content.Context.ClipboardService) as Android.Content.ClipboardManager;
            var text2 = new Java.Lang.String(text);
            var clip = ClipData.NewPlainText(text2, text2);
            clipboardManager.PrimaryClip = clip;
        }

        public void ShowMessage(string message)
        {
            Toast.MakeText(CrossCurrentActivity.Current.Activity, message, ToastLength.Short).Show();
        }
    }
}
