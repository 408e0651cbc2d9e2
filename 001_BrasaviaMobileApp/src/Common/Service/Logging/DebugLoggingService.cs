/*
 * Implements the error logger with an empty TrackError, plus a helper that turns an exception
 * chain into text.
 */
using System;
using System.Text;

namespace Brasavia.Mobile.App.Common.Service.Logging
{
    public class DebugLoggingService : IErrorLoggerService
    {
        private const string AppName = "APPERROR";

        public void TrackError(Exception exception, bool isExpected = false)
        {
        }

        private string FlattenException(Exception exception)
        {
            var sb = new StringBuilder();
            // Walks from the outer exception inward. Each level appends its message and stack
            // trace, then the loop moves to InnerException and stops when that is null.
            while (exception is object)
            {
                sb.AppendLine(exception.Message);
                sb.AppendLine(exception.StackTrace);

                exception = exception.InnerException;
            }

            return sb.ToString();
        }
    }
}
