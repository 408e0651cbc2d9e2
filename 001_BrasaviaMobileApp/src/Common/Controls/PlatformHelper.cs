using System;

namespace Brasavia.Mobile.App.Common.Controls
{
    /// <summary>
    /// Platform services for shared controls; the platform head sets the single instance before the
    /// app is created.
    /// </summary>
    public abstract class PlatformHelper
    {
        public static PlatformHelper Instance { get; private set; }

        public static void InitializeSingleton(PlatformHelper instance)
        {
            Instance = instance ?? throw new ArgumentNullException(nameof(instance));
        }
    }
}
