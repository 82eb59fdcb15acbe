// Stand-in for the MobileLocalNotifications plugin: nothing is shown; each scheduled notification
// is kept in Sent and each cancelled id in Cancelled (for tests).
using System.Collections.Generic;
using UnityEngine;

namespace MobileLocalNotifications
{
    public class ScheduledNotification
    {
        public int Id;
        public int DelaySeconds;
        public string Title;
        public string Message;
    }

    public static class LocalNotificationsManager
    {
        public static readonly List<ScheduledNotification> Sent = new List<ScheduledNotification>();
        public static readonly List<int> Cancelled = new List<int>();

        public static void SendNotification(int id, int delaySeconds, string title, string message, string ticker, string icon, string sound, bool vibrate, bool lights, bool bigText, Color32 color, string channel)
        {
            Sent.Add(new ScheduledNotification { Id = id, DelaySeconds = delaySeconds, Title = title, Message = message });
        }

        public static void CancelLocalNotification(int id)
        {
            Cancelled.Add(id);
        }

        public static void ClearLocalNotificationsInPanel()
        {
        }
    }
}
