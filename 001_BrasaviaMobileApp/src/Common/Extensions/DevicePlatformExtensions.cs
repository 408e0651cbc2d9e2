/*
 * Shorthand checks of a Xamarin.Essentials platform value against Android and iOS.
 */
using Xamarin.Essentials;

namespace Brasavia.Mobile.App.Common.Extensions
{
    public static class DevicePlatformExtensions
    {
        public static bool IsAndroid(this DevicePlatform devicePlatform) => devicePlatform == DevicePlatform.Android;

        public static bool IsiOS(this DevicePlatform devicePlatform) => devicePlatform == DevicePlatform.iOS;
    }
}
