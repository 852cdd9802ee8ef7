/*
 * Reads the current Firebase instance token and turns a message body plus a data dictionary into a
 * local notification that reopens MainActivity when tapped.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Views;
using Android.Widget;
using Firebase.Iid;
using DALTAVO.Interface;
using System.Collections.Generic;

namespace DALTAVO.Droid
{
    public class DroidNotificastionService : INotificationService
    {
        public string GetNotificationToken()
        {
            return FirebaseInstanceId.Instance.Token;
        }

        public void RegisterNotificationToken(string token)
        {
        }

        public void SendNotification(string messageBody, IDictionary<string, string> data)
        {
            // Each data entry becomes an intent extra so MainActivity receives the payload.
            // ClearTop removes any activities above an existing MainActivity.
            var intent = new Intent(Application.Context, typeof(MainActivity));
            intent.AddFlags(ActivityFlags.ClearTop);
            foreach (var key in data.Keys)
            {
                intent.PutExtra(key, data[key]);
            }
            // OneShot lets the pending intent fire once. NOTIFICATION_ID serves as both request
            // code and notification id, so a newer notification replaces the shown one.
            var pendingIntent = PendingIntent.GetActivity(Application.Context, MainActivity.NOTIFICATION_ID, intent, PendingIntentFlags.OneShot);

            var notificationBuilder = new NotificationCompat.Builder(Application.Context, MainActivity.CHANNEL_ID)
                .SetSmallIcon(Resource.Drawable.homeicon)
                .SetContentTitle("Contoso")
                .SetAutoCancel(true)
                .SetContentIntent(pendingIntent);

            // The big-text style shows the full message body when the notification is expanded.
            var bigtextStyle = new NotificationCompat.BigTextStyle(notificationBuilder);
            bigtextStyle.BigText(messageBody);

            var notificationManager = NotificationManagerCompat.From(Application.Context);
            notificationManager.Notify(MainActivity.NOTIFICATION_ID, notificationBuilder.Build());
        }
    }
}
