/*
 * Keeps an on/off switch in step with a notifications service. Setting Enabled asks the service to
 * enable or disable, then reads the real state back and reassigns the property when the request
 * did not take. The constructor seeds the stored value from the service, and entering the page
 * checks it again on the UI thread.
 */
using Brasavia.Mobile.App.Common;
using Brasavia.Mobile.App.Common.Service.Localization;
using Brasavia.Mobile.App.Common.Service.Notifications;

namespace Brasavia.Mobile.App.Features.Profile.Pages
{
    public class NotificationSettingsViewModel : PageBaseViewModel
    {
        #region Services
        private readonly INotificationsService _notificationsService;
        #endregion

        #region Private Properties
        private bool _enabled;
        #endregion

        #region Binding Properties
        public bool Enabled
        {
            get
            {
                return _enabled;
            }

            set
            {
                if (value == _enabled)
                    return;

                Set(ref _enabled, value);
                
                if (value)
                    _notificationsService.Enable();
                else
                    _notificationsService.Disable();

                // The service is asked again because the requested state may not have been
                // applied. For example, setting true while the service still reports false
                // reassigns Enabled to false, and that pass stops once the read-back matches.
                var extactValue = _notificationsService.CheckIfEnabled();

                if (extactValue != value)
                    Enabled = extactValue;

            }
        }
        #endregion

        #region Constructors
        public NotificationSettingsViewModel(INotificationsService notificationsService)
        {
            _notificationsService = notificationsService;
            Title = AppResources.ProfileView_AppSettings_Notifications;

            // Writing the field directly shows the current state without calling Enable or Disable
            // during construction.
            _enabled = _notificationsService.CheckIfEnabled();
        }
        #endregion

        #region Overrides
        protected override void WhenEnter()
        {
            Dispatcher.RunOnUiThread(() =>
            {
                // The state can differ from the stored field by the time the page is shown, so it
                // is read again and pushed through the setter when it has changed.
                var extactValue = _notificationsService.CheckIfEnabled();

                if (extactValue != _enabled)
                    Enabled = extactValue;
            });
        }

        protected override void WhenLeave()
        {
        }
        #endregion
    }
}
