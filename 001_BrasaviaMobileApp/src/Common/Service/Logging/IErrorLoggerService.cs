using System;
using Brasavia.Mobile.App.Common.Service.Network;
using Brasavia.Mobile.App.Common.Service.Settings;
using Brasavia.Mobile.App.Features.Login;
using Xamarin.Essentials;
using Xamarin.Forms;
using static Brasavia.Mobile.App.Common.Service.Logging.AnalyticsAreas;
using static Brasavia.Mobile.App.Common.Service.Logging.AnalyticsSeverity;

namespace Brasavia.Mobile.App.Common.Service.Logging
{
    /// <summary>
    /// Central error reporting; with isExpected left false the error may be thrown again so it
    /// reaches a higher level.
    /// </summary>
    public interface IErrorLoggerService
    {
        /// <summary>
        /// Tracks an error.
        /// </summary>
        /// <param name="exception">The exception</param>
        /// <param name="isExpected">If exception should be handled expected - if not exception will be thrown 
        /// if configured to (so it can be handled on higher level)</param>
        void TrackError(Exception exception, bool isExpected = false);
    }
}
