/*
 * Android renderer for AppShell, registered through ExportRenderer so Xamarin.Forms uses it for
 * that page. On construction it reads the system status bar and navigation bar heights and stores
 * them in AppSizesHelper.SafeAreaThickness in device-independent units. It also supplies the
 * custom bottom-bar appearance tracker and shell item renderer for each ShellItem.
 */
using Android.Content;
using Android.OS;
using Brasavia.Mobile.App.Features.AppShell;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(AppShell), typeof(Brasavia.Mobile.App.Droid.Renderers.AppShellRenderer))]

namespace Brasavia.Mobile.App.Droid.Renderers
{
    [Preserve(AllMembers = true)]
    public class AppShellRenderer : ShellRenderer
    {
        public AppShellRenderer(Context context) : base(context)
        {
            UpdateAppSizeHelper(context);
        }

        protected override IShellBottomNavViewAppearanceTracker CreateBottomNavViewAppearanceTracker(ShellItem shellItem)
        {
            return new CustomShellBottomNavViewAppearanceTracker(this, shellItem);
        }

        protected override IShellItemRenderer CreateShellItemRenderer(ShellItem shellItem)
        {
            // Every ShellItem gets a CustomShellItemRenderer; the shellItem argument is not passed
            // on.
            return new CustomShellItemRenderer(this);
        }

        private void UpdateAppSizeHelper(Context context)
        {
            // The constructor's context is cast directly, so a context that is not an Activity
            // throws InvalidCastException here.
            var act = (Android.App.Activity)context;
            double safeAreaTop = 0;
            double safeAreaBottom = 0;
            double safeAreaLeft = 0;
            double safeAreaRight = 0;

            // GetIdentifier returns 0 when the platform has no such dimension resource, and the
            // top inset then stays 0.
            int statusBarId = act.Resources.GetIdentifier("status_bar_height", "dimen", "android");
            if (statusBarId > 0)
            {
                // Dividing the pixel size by screen density gives device-independent units, e.g.
                // 72 px at density 3.0 becomes 24.
                safeAreaTop = act.Resources.GetDimensionPixelSize(statusBarId) / act.Resources.DisplayMetrics.Density;

                if (safeAreaTop < 0)
                {
                    safeAreaTop = 0;
                }
            }

            int bottomBarId = act.Resources.GetIdentifier("navigation_bar_height", "dimen", "android");
            if (bottomBarId > 0)
            {
                safeAreaBottom = act.Resources.GetDimensionPixelSize(bottomBarId) / act.Resources.DisplayMetrics.Density;

                if (safeAreaBottom < 0)
                {
                    safeAreaBottom = 0;
                }
            }

            // Left and right insets are never measured and stay 0.
            AppSizesHelper.SafeAreaThickness = new Thickness(safeAreaLeft, safeAreaTop, safeAreaRight, safeAreaBottom);
        }
    }
}
