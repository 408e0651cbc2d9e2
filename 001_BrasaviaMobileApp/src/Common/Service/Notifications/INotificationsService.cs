/*
 * Checks whether notifications are enabled, and enables or disables them.
 */
namespace Brasavia.Mobile.App.Common.Service.Notifications
{
    public interface INotificationsService
    {
        bool CheckIfEnabled();
        void Enable();
        void Disable();
    }
}
