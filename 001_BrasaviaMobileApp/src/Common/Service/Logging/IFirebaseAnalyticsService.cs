/*
 * Logs an event by id with a string-keyed parameter map, and sets the user id.
 */
using System.Collections.Generic;

namespace Brasavia.Mobile.App.Common.Service.Logging
{
    public interface IFirebaseAnalyticsService
    {
        void LogEvent(string eventId, IDictionary<string, object> parameters);
        void SetUserId(string userId);
    }
}
