using Android.OS;
using Android.Views;
using Brasavia.Mobile.App.Features.AppShell;
using Google.Android.Material.BottomNavigation;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;

namespace Brasavia.Mobile.App.Droid.Renderers
{
    /// <summary>
    /// Measures the bottom tab bar once it is laid out and publishes its height in device-independent units,
    /// which the shared layout adds to the bottom safe area.
    /// </summary>
    [Preserve(AllMembers = true)]
    public class CustomShellItemRenderer : ShellItemRenderer
    {
        public CustomShellItemRenderer(IShellContext shellContext) : base(shellContext)
        {
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = base.OnCreateView(inflater, container, savedInstanceState);
            var bottomView = FindBottomView(view);
            if (bottomView != null)
            {
                // Posted so the height is read after the first layout pass.
                bottomView.Post(() => AppSizesHelper.TabBarHeight = bottomView.Height / bottomView.Context.Resources.DisplayMetrics.Density);
            }
            return view;
        }

        private static BottomNavigationView FindBottomView(View view)
        {
            if (view is BottomNavigationView bottomView)
            {
                return bottomView;
            }
            if (view is ViewGroup group)
            {
                for (int i = 0; i < group.ChildCount; i++)
                {
                    var found = FindBottomView(group.GetChildAt(i));
                    if (found != null)
                    {
                        return found;
                    }
                }
            }
            return null;
        }
    }
}
