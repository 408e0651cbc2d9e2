/*
 * Logs one analytics event object of the same type that IAnalyticsService.TrackEvent takes.
 */
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Brasavia.Mobile.App.Common.Service.Logging
{
    public interface IFacebookAnalyticsService
    {
        void LogEvent(AnalyticsEvent analyticsEvent);
    }
}
