/*
 * Reports exceptions to App Center Crashes as handled errors. Nothing is sent before App Center is
 * configured, or when the caller marks the exception as expected.
 */
using System;
using Microsoft.AppCenter;
using Microsoft.AppCenter.Crashes;

namespace Brasavia.Mobile.App.Common.Service.Logging
{
    public class AppCenterLogger : IErrorLoggerService
    {
        public void TrackError(Exception exception, bool isExpected = false)
        {
            if (!AppCenter.Configured)
            {
                return;
            }

            if (isExpected)
            {
                return;
            }

            Crashes.TrackError(exception);
        }
    }
}
