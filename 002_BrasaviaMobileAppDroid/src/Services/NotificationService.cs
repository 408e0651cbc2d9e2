using Android.App;
using Android.Content;

namespace Brasavia.Mobile.App.Droid.Services
{
    public class NotificationService : Common.Service.Notifications.INotificationsService
    {
        private const string ChannelId = "default";

        private static NotificationManager Manager => (NotificationManager)Application.Context.GetSystemService(Context.NotificationService);

        /// <summary>
        /// Notifications are on while the app's channel exists and the user has not blocked it in the
        /// device's settings; Enable creates the channel and Disable deletes it.
        /// </summary>
        public bool CheckIfEnabled() => Manager.GetNotificationChannel(ChannelId)?.Importance > NotificationImportance.None;

        public void Enable()
        {
            Manager.CreateNotificationChannel(new NotificationChannel(ChannelId, "Notifications", NotificationImportance.Default));
        }

        public void Disable()
        {
            Manager.DeleteNotificationChannel(ChannelId);
        }
    }
}
