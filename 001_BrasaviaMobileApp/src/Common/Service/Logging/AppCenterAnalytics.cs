/*
 * Forwards plain text messages to App Center Analytics, using the area's name as the event name
 * and the text as its single "message" property.
 */
using System.Collections.Generic;
using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;

namespace Brasavia.Mobile.App.Common.Service.Logging
{
    public class AppCenterAnalytics : IAppCenterAnalyticsService
    {
        private readonly AnalyticsSeverity _severity = AnalyticsSeverity.Normal;

        public AppCenterAnalytics()
        {
        }

        public void Track(
            string message,
            AnalyticsAreas area = AnalyticsAreas.Info,
            AnalyticsSeverity severity = AnalyticsSeverity.Normal)
        {
            // Messages are dropped without error until App Center has been started, for example by
            // AppCenterConfiguration.Init.
            if (!AppCenter.Configured)
            {
                return;
            }

            // The instance level is fixed at Normal, so Detailed messages never reach App Center
            // from here.
            if (_severity == AnalyticsSeverity.Normal && severity == AnalyticsSeverity.Detailed)
            {
                return;
            }

            Analytics.TrackEvent(area.ToString(), new Dictionary<string, string> { { "message", message } });
        }

        public void TrackEvent(AnalyticsEvent analyticsEvent)
        {

        }
    }
}
