using System;

namespace Brasavia.Mobile.App.Common.Dev
{
    /// <summary>
    /// The app's own switches. They are read while the services are registered, so they are
    /// fixed at build time. ApiUrl comes from the environment variable BRASAVIA_API_URL: when it
    /// is set, every API base and the other hosts written in the code point at that address.
    /// </summary>
    public static class DeveloperTool
    {
#if DEBUG
        public static bool DebugMode => true;
#else
        public static bool DebugMode => false;
#endif

        public static bool FakeMode => false;

        public static bool StagingMode => false;

        /// <summary>
        /// The address from BRASAVIA_API_URL without a trailing slash, or null when it is not set.
        /// </summary>
        public static string ApiUrl
        {
            get
            {
                var url = Environment.GetEnvironmentVariable("BRASAVIA_API_URL");
                return String.IsNullOrWhiteSpace(url) ? null : url.Trim().TrimEnd('/');
            }
        }
    }
}
