/*
 * Reads and sends push notifications through the registered INotificationService, and registers
 * the device's notification token with the server.
 */
using System.Collections.Generic;
using DALTAVO.CommonLibrary.Network;
using DALTAVO.Interface;
using Xamarin.Forms;

namespace DALTAVO.Services
{
    public class PushNotificationService : INotificationService
    {
        public string GetNotificationToken()
        {
            var notificationService = DependencyService.Get<INotificationService>();
            return notificationService.GetNotificationToken();
        }

        /// <summary>
        /// Being async void, this method cannot be awaited, and any exception the post raises is
        /// not returned to the caller.
        /// </summary>
        public async void RegisterNotificationToken(string token)
        {
            var http = new HttpClientWraper(30);
            http.AddHeader("Authorization", App.Token);

            var tokenType = "fcm";

            var model = new PushNotificationToken() { TokenType = tokenType, Token = token };
            // The type is always fcm. Both values travel in the query string alongside the
            // Authorization header from App.Token, and no body is posted.
            var url = $"https://jobs.example/api/mobile/notificationtoken?tokenType={tokenType}&token={token}";
            await http.PostAsync(url);
        }

        public void SendNotification(string messageBody, IDictionary<string, string> data)
        {
            var notificationService = DependencyService.Get<INotificationService>();
            notificationService.SendNotification(messageBody, data);
        }
    }

    public class PushNotificationToken
    {
        public string TokenType { get; set; }
        public string Token { get; set; }
    }
}
