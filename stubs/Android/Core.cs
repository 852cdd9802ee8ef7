// Stand-in for the core Android bindings of Mono.Android (Android, Android.OS, Android.Net,
// Android.Content, Android.Content.PM, Android.App, Android.Runtime): the members the Android head
// and its MainActivity call, acting on the host in Host.cs.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Host;

namespace Android
{
    public sealed class Manifest
    {
        public static class Permission
        {
            public const string AccessCoarseLocation = "android.permission.ACCESS_COARSE_LOCATION";
            public const string AccessFineLocation = "android.permission.ACCESS_FINE_LOCATION";
        }
    }
}

namespace Android.Runtime
{
    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
    public sealed class GeneratedEnumAttribute : Attribute { }
}

namespace Android.OS
{
    public class Bundle : Java.Lang.Object { }

    public enum BuildVersionCodes { M = 23, N = 24, O = 26, P = 28 }

    public static class Build
    {
        public static class VERSION
        {
            /// <summary>The stand-in device runs Android 9.</summary>
            public static BuildVersionCodes SdkInt => BuildVersionCodes.P;
        }
    }

    public static class Process
    {
        public static int MyPid() => System.Environment.ProcessId;

        /// <summary>Killing the app's own process ends the app; nothing else is killed.</summary>
        public static void KillProcess(int pid)
        {
            if (pid == MyPid())
            {
                AndroidHost.Print("[app closed]");
                AndroidHost.Kill();
            }
        }
    }

    public static class Environment
    {
        public static Java.IO.File ExternalStorageDirectory => new Java.IO.File(System.IO.Path.Combine(AndroidHost.PersonalFolder, "sdcard"));
    }
}

namespace Android.Net
{
    public class Uri : Java.Lang.Object
    {
        readonly string text;

        Uri(string text) { this.text = text; }

        public static Uri Parse(string uriString) => new Uri(uriString);

        public override string ToString() => text;
    }
}

namespace Android.Content
{
    using Android.App;

    [Flags]
    public enum ActivityFlags { ClearTop = 0x4000000, NewTask = 0x10000000 }

    public class ActivityNotFoundException : Exception
    {
        public ActivityNotFoundException(string message) : base(message) { }
    }

    public class Context : Java.Lang.Object
    {
        public const string LocationService = "location";
        public const string ClipboardService = "clipboard";
        public const string NotificationService = "notification";

        static readonly ClipboardManager clipboard = new ClipboardManager();

        public string PackageName => AndroidHost.PackageName;

        public PM.PackageManager PackageManager { get; } = new PM.PackageManager();

        public Java.Lang.Object GetSystemService(string name)
        {
            switch (name)
            {
                case LocationService: return new Locations.LocationManager();
                case ClipboardService: return clipboard;
                case NotificationService: return new NotificationManager();
                default: return null;
            }
        }

        public void StartActivity(Type type) => AndroidHost.StartActivity(type);
    }

    public class Intent : Java.Lang.Object
    {
        public const string ActionView = "android.intent.action.VIEW";

        readonly Dictionary<string, string> extras = new Dictionary<string, string>();

        public Intent(string action) { Action = action; }

        public Intent(string action, Android.Net.Uri uri) : this(action) { Data = uri; }

        public Intent(Context context, Type type) { Component = type; }

        public string Action { get; }
        public Android.Net.Uri Data { get; }
        public Type Component { get; }
        public ActivityFlags Flags { get; private set; }

        public Intent PutExtra(string name, string value)
        {
            extras[name] = value;
            return this;
        }

        public string GetStringExtra(string name) => extras.TryGetValue(name, out var v) ? v : null;

        public Intent AddFlags(ActivityFlags flags)
        {
            Flags |= flags;
            return this;
        }
    }

    public class ClipData : Java.Lang.Object
    {
        ClipData(string label, string text)
        {
            Label = label;
            Text = text;
        }

        public string Label { get; }
        public string Text { get; }

        public static ClipData NewPlainText(Java.Lang.ICharSequence label, Java.Lang.ICharSequence text) => new ClipData(label?.ToString(), text?.ToString());
    }

    public class ClipboardManager : Java.Lang.Object
    {
        ClipData clip;

        /// <summary>What is copied is kept and shown on the console.</summary>
        public ClipData PrimaryClip
        {
            get => clip;
            set
            {
                clip = value;
                AndroidHost.Print($"[clipboard] {value?.Text}");
            }
        }
    }
}

namespace Android.Content.PM
{
    public enum Permission { Granted = 0, Denied = -1 }

    [Flags]
    public enum PackageInfoFlags { None = 0 }

    public class PackageInfo
    {
        public int VersionCode { get; internal set; }
        public string VersionName { get; internal set; }
    }

    /// <summary>Knows the one package installed: the app, as its AndroidManifest.xml describes it.</summary>
    public class PackageManager
    {
        public PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags)
        {
            // An unknown package throws InvalidOperationException in this stub, and the flags are
            // ignored. Android throws PackageManager.NameNotFoundException here.
            if (packageName != AndroidHost.PackageName)
                throw new InvalidOperationException("Package not found: " + packageName);
            return new PackageInfo { VersionCode = AndroidHost.VersionCode, VersionName = AndroidHost.VersionName };
        }
    }
}

namespace Android.App
{
    using Android.Content;
    using Android.OS;

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public bool MainLauncher { get; set; }
        public string Theme { get; set; }
        public bool NoHistory { get; set; }
        public string Icon { get; set; }
        public Content.PM.ConfigChanges ConfigurationChanges { get; set; }
    }

    public enum Result { Canceled = 0, Ok = -1, FirstUser = 1 }

    public class Activity : Context
    {
        protected virtual void OnCreate(Bundle savedInstanceState) { }

        internal void PerformCreate(Bundle bundle)
        {
            Plugin.CurrentActivity.CrossCurrentActivity.Current.Activity = this;
            OnCreate(bundle);
            OnStarted();
        }

        internal virtual void OnStarted() { }

        /// <summary>
        /// The one activity the app starts for a result is the ZXing scanner: it asks the console for
        /// the barcode text and hands it back later through OnActivityResult, as Android does; an
        /// empty answer is a cancel. Any other activity is not installed.
        /// </summary>
        public void StartActivityForResult(Intent intent, int requestCode)
        {
            if (intent.Action != "com.google.zxing.client.android.SCAN")
                throw new ActivityNotFoundException("No Activity found to handle " + intent.Action);
            var text = AndroidHost.Ask("[scan a barcode: its text]");
            var data = new Intent(intent.Action);
            bool ok = !string.IsNullOrEmpty(text);
            if (ok)
                data.PutExtra("SCAN_RESULT", text).PutExtra("SCAN_RESULT_FORMAT", "CODE_128");
            AndroidHost.MainLoop.Post(_ => OnActivityResult(requestCode, ok ? Result.Ok : Result.Canceled, ok ? data : null), null);
        }

        protected virtual void OnActivityResult(int requestCode, Result resultCode, Intent data) { }

        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, Content.PM.Permission[] grantResults) { }

        internal void DeliverPermissions(int requestCode, string[] permissions)
        {
            var granted = permissions.Select(p => AndroidHost.Permissions.Contains(p) ? Content.PM.Permission.Granted : Content.PM.Permission.Denied).ToArray();
            AndroidHost.MainLoop.Post(_ => OnRequestPermissionsResult(requestCode, permissions, granted), null);
        }
    }

    public static class Application
    {
        public static Context Context { get; } = new Context();
    }

    [Flags]
    public enum PendingIntentFlags { OneShot = 0x40000000 }

    public class PendingIntent : Java.Lang.Object
    {
        PendingIntent(Intent intent) { Intent = intent; }

        public Intent Intent { get; }

        /// <summary>
        /// This stub ignores the context, request code and flags and only wraps the intent. On
        /// Android the request code and flags decide whether an existing pending intent is reused,
        /// updated or replaced.
        /// </summary>
        public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags) => new PendingIntent(intent);
    }

    public class Notification : Java.Lang.Object
    {
        internal string ChannelId;
        internal string Title;
        internal string Text;
    }

    public enum NotificationImportance { Default = 3 }

    public class NotificationChannel : Java.Lang.Object
    {
        /// <summary>
        /// The importance argument is dropped in this stub. Android's NotificationChannel keeps it
        /// and exposes it as Importance.
        /// </summary>
        public NotificationChannel(string id, string name, NotificationImportance importance)
        {
            Id = id;
            Name = name;
        }

        public string Id { get; }
        public string Name { get; }
        public string Description { get; set; }
    }

    /// <summary>Channels the app created; a notification is shown only on one of them, as on Android 8 and later.</summary>
    public class NotificationManager : Java.Lang.Object
    {
        internal static readonly HashSet<string> Channels = new HashSet<string>();

        public void CreateNotificationChannel(NotificationChannel channel) => Channels.Add(channel.Id);

        internal static void Show(Notification notification)
        {
            if (Channels.Contains(notification.ChannelId))
                AndroidHost.Print($"[notification] {notification.Title}: {notification.Text}");
        }
    }
}

namespace Android.Content.PM
{
    [Flags]
    public enum ConfigChanges { Orientation = 0x80, ScreenSize = 0x400 }
}
