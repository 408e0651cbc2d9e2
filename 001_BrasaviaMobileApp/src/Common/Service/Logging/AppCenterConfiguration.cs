/*
 * Starts the App Center SDK with the per-platform app secrets, enabling the Analytics and Crashes
 * modules.
 */
using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;

namespace Brasavia.Mobile.App.Common.Service.Logging
{
    public static class AppCenterConfiguration
    {
        private static string AppCenteriOSSecret = "<APP_CENTER_IOS_SECRET>";
        private static string AppCenterAndroidSecret = "<APP_CENTER_ANDROID_SECRET>";
        public static void Init()
        {
            // The early return means repeated Init calls start the SDK only once.
            if (AppCenter.Configured)
            {
                return;
            }

            AppCenter.Start($"ios={AppCenteriOSSecret}\u200B;android={AppCenterAndroidSecret};",
                typeof(Analytics),
                typeof(Crashes));
        }
    }
}
