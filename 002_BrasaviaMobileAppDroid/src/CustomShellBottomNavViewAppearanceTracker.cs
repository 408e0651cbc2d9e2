/*
 * Paints the Shell bottom navigation bar with the given Forms color, converted to an Android
 * color, in place of the base tracker's own background handling. AppShellRenderer creates one of
 * these for each ShellItem.
 */
using Google.Android.Material.BottomNavigation;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace Brasavia.Mobile.App.Droid
{
    public class CustomShellBottomNavViewAppearanceTracker : ShellBottomNavViewAppearanceTracker
    {

        public CustomShellBottomNavViewAppearanceTracker(Xamarin.Forms.Platform.Android.IShellContext shellContext, Xamarin.Forms.ShellItem shellItem) : base(shellContext, shellItem)
        {           
        }

        protected override void SetBackgroundColor(BottomNavigationView bottomView, Xamarin.Forms.Color color)
        {
            bottomView.SetBackgroundColor(color.ToAndroid());
        }
    }
}
