/*
 * Applies a severity gate and an optional area list to text messages, and turns structured events
 * into JSON strings for their parameters and their items.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace Brasavia.Mobile.App.Common.Service.Logging
{
    public class DebugAnalyticsService : IAnalyticsService
    {
        private readonly List<AnalyticsAreas> _filterAwayAreas;
        private readonly AnalyticsSeverity _severity;

        private const string AppName = "APPLOG";

        /// <summary>
        /// By default the level is Detailed, so every message passes the severity check. The area
        /// list defaults to null, which skips the area check.
        /// </summary>
        public DebugAnalyticsService(
            List<AnalyticsAreas> filterAwayAreas = null,
            AnalyticsSeverity severity = AnalyticsSeverity.Detailed)
        {
            _filterAwayAreas = filterAwayAreas;
            _severity = severity;
        }

        public void Track(
            string message,
            AnalyticsAreas area = AnalyticsAreas.Info,
            AnalyticsSeverity severity = AnalyticsSeverity.Normal)
        {
            // Only an instance set to Normal drops Detailed messages; an instance set to Detailed
            // keeps both.
            if (_severity == AnalyticsSeverity.Normal && severity == AnalyticsSeverity.Detailed)
            {
                return;
            }

            if (_filterAwayAreas != null)
            {
                // When a list is given, any area not in it returns here, so only listed areas get
                // past this check.
                var shouldBeFiltered = _filterAwayAreas.Contains(area);
                if (!shouldBeFiltered)
                {
                    return;
                }
            }
        }

        public void TrackEvent(AnalyticsEvent analyticsEvent)
        {
            // Each parameter becomes a string with the enum name lowercased, e.g. Currency = "SEK"
            // gives "{ currency: SEK }". These strings are then serialized as a JSON array.
            var multiple =
                JsonConvert.SerializeObject(
                    analyticsEvent.Parameters.Select(
                        kvp => $"{{ {kvp.Key.ToString().ToLower()}: {kvp.Value} }}"));

            var items = JsonConvert.SerializeObject(analyticsEvent.Items);
        }
    }
}
