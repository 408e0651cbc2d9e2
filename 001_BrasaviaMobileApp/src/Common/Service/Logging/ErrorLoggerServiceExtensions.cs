using System.Runtime.CompilerServices;

namespace Brasavia.Mobile.App.Common.Service.Logging
{
    public static class ErrorLoggerServiceExtensions
    {
        /// <summary>
        /// Method to write message to debug output
        /// </summary>
        /// <param name="logger">ErrorLoggerService</param>
        /// <param name="message">A string of text to write to the debug output</param>
        /// <param name="callerName">Method/property that called this method, DO NOT PASS IN</param>
        public static void DebugPrint(
            this IErrorLoggerService logger,
            string message,
            [CallerMemberName] string callerName = "")
        {
        }
    }
}
