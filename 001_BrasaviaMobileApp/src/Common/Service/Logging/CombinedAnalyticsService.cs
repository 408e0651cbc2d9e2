/*
 * Routes analytics by kind: text messages from Track go only to App Center, while structured
 * events from TrackEvent go to Firebase and then to Facebook. The three sinks are injected through
 * the constructor, so each one can be replaced on its own.
 */
namespace Brasavia.Mobile.App.Common.Service.Logging
{
    public class CombinedAnalyticsService : IAnalyticsService
    {
        private readonly IFirebaseAnalyticsLogService _firebaseService;
        private readonly IFacebookAnalyticsLogService _facebookService;
        private readonly IAppCenterAnalyticsService _appCenterService;

        public CombinedAnalyticsService(
            IFirebaseAnalyticsLogService firebaseService,
            IFacebookAnalyticsLogService facebookService,
            IAppCenterAnalyticsService appCenterService)
        {
            _firebaseService = firebaseService;
            _facebookService = facebookService;
            _appCenterService = appCenterService;
        }

        public void Track(
            string message,
            AnalyticsAreas area = AnalyticsAreas.Info,
            AnalyticsSeverity severity = AnalyticsSeverity.Normal)
        {
            _appCenterService.Track(
                message,
                area: area,
                severity: severity);
        }

        public void TrackEvent(AnalyticsEvent analyticsEvent)
        {
            // Firebase runs first. An exception there, such as the Firebase mapping rejecting an
            // event name it does not know, stops the event before it reaches Facebook.
            _firebaseService.TrackEvent(analyticsEvent);
            _facebookService.TrackEvent(analyticsEvent);
        }
    }
}
