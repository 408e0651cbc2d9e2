namespace Brasavia.Mobile.App.Droid.Services
{
    public class NotificationService : Common.Service.Notifications.INotificationsService
    {
        /// <summary>
        /// No notification support here: always reports disabled, and Enable and Disable do
        /// nothing.
        /// </summary>
        public bool CheckIfEnabled() => false;

        public void Enable()
        {

        }

        public void Disable()
        {

        }
    }
}
