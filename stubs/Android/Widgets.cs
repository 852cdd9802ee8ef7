// Stand-in for Android.Views, Android.Widget, Android.Text and the Android support libraries
// (Mono.Android, Xamarin.Android.Support): a toast and a notification are printed on the console,
// and a permission the manifest asks for is granted, as on a device where the user allowed it.
using System.Linq;
using Android.App;
using Android.Content;
using Android.Host;

namespace Android.Text
{
    [System.Flags]
    public enum InputTypes { ClassText = 1, ClassNumber = 2 }
}

namespace Android.Text.Util
{
    [System.Flags]
    public enum MatchOptions { WebUrls = 1, EmailAddresses = 2, PhoneNumbers = 4, MapAddresses = 8, All = 15 }
}

namespace Android.Views
{
    public class View : Java.Lang.Object
    {
        public View(Context context) { Context = context; }

        public Context Context { get; }
    }
}

namespace Android.Views.InputMethods
{
    public enum ImeAction { Done = 6 }
}

namespace Android.Hardware
{
    // Only the namespace is imported by the Android head; nothing in it is used.
    internal static class Placeholder { }
}

namespace Android.Util
{
    // Only the namespace is imported by the Android head; nothing in it is used.
    internal static class Placeholder { }
}

namespace Android.Widget
{
    public enum ToastLength { Short = 0, Long = 1 }

    public class Toast : Java.Lang.Object
    {
        readonly string text;

        Toast(string text) { this.text = text; }

        /// <summary>
        /// The context and duration are ignored here, while on Android the duration sets how long
        /// the toast stays on screen.
        /// </summary>
        public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast(text);

        public void Show() => AndroidHost.Print($"[toast] {text}");
    }

    public class TextView : Views.View
    {
        public TextView(Context context) : base(context) { }

        public Text.Util.MatchOptions AutoLinkMask { get; set; }
    }

    public class SearchView : Views.View
    {
        public SearchView(Context context) : base(context) { }

        public Text.InputTypes InputType { get; private set; }

        public void SetInputType(Text.InputTypes type) => InputType = type;
    }
}

namespace Android.Support.V4.Content
{
    public static class ContextCompat
    {
        public static Android.Content.PM.Permission CheckSelfPermission(Context context, string permission) =>
            AndroidHost.Permissions.Contains(permission) ? Android.Content.PM.Permission.Granted : Android.Content.PM.Permission.Denied;
    }
}

namespace Android.Support.V4.App
{
    public static class ActivityCompat
    {
        public static void RequestPermissions(Activity activity, string[] permissions, int requestCode) =>
            activity.DeliverPermissions(requestCode, permissions);
    }

    public static class NotificationCompat
    {
        public class Builder
        {
            readonly Notification notification = new Notification();

            public Builder(Context context, string channelId) { notification.ChannelId = channelId; }

            internal string Text { set => notification.Text = value; }

            /// <summary>
            /// This setter drops the icon, and so do the auto-cancel and content-intent setters
            /// below it; the Android builder records each of them on the notification.
            /// </summary>
            public Builder SetSmallIcon(int icon) => this;

            public Builder SetContentTitle(string title)
            {
                notification.Title = title;
                return this;
            }

            public Builder SetAutoCancel(bool autoCancel) => this;

            public Builder SetContentIntent(PendingIntent intent) => this;

            public Notification Build() => notification;
        }

        public class BigTextStyle
        {
            readonly Builder builder;

            public BigTextStyle(Builder builder) { this.builder = builder; }

            public BigTextStyle BigText(string text)
            {
                builder.Text = text;
                return this;
            }
        }
    }

    public class NotificationManagerCompat
    {
        public static NotificationManagerCompat From(Context context) => new NotificationManagerCompat();

        /// <summary>
        /// The id is ignored here, while Android replaces a shown notification that has the same
        /// id.
        /// </summary>
        public void Notify(int id, Notification notification) => NotificationManager.Show(notification);
    }
}
