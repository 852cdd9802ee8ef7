/*
 * Gets and registers the notification token, and sends a notification with a body and key-value
 * data.
 */
using System.Collections.Generic;

namespace DALTAVO.Interface {
    public interface INotificationService {
        string GetNotificationToken();
        void RegisterNotificationToken(string token);
        void SendNotification(string messageBody, IDictionary<string, string> data);
    }
}
