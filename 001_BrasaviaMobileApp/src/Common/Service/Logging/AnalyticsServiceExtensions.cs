namespace Brasavia.Mobile.App.Common.Service.Logging
{
    /// <summary>
    /// Extension methods that wrap some common cases allowing cleaner code.
    /// </summary>
    public static class AnalyticsServiceExtensions
    {
        /// <summary>
        /// Track event without parameters.
        /// </summary>
        /// <param name="self"> Analytics service to track the event with.</param> 
        /// <param name="analyticsEventName">The analytics event name, usually refering to a behaviour or interaction from the user (eg, Login).</param> 
        public static void TrackEvent(this IAnalyticsService self, AnalyticsEventName analyticsEventName)
        {
            // Creates an event with no parameters and no items. Services that index the first item
            // need at least one, so this suits only events that carry none.
            self.TrackEvent(new AnalyticsEvent(analyticsEventName));
        }
    }
}
