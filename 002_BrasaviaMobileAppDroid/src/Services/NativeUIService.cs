/*
 * Sets the status bar color and icon shade of the current activity's window, based on the Android
 * version. Below API 21 nothing changes. On API 21 and 22 the bar only gets a fixed blue from the
 * style helper, because the light-status-bar flag needs API 23.
 */
using Android.OS;
using Plugin.CurrentActivity;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace Brasavia.Mobile.App.Droid.Services
{
    [Android.Runtime.Preserve(AllMembers = true)]
    public class NativeUIService: Common.Controls.Navigation.INativeUIService
    {
        public void ChangeStatusBar(bool lightContent, bool animate, Color backgroundColor = new Color())
        {
            if ((int) Build.VERSION.SdkInt < 21)
                return;

            var currentWindow = CrossCurrentActivity.Current.Activity.Window;
            if ((int) Build.VERSION.SdkInt < 23)
            {
                currentWindow.SetStatusBarColor(Styles.StyleHelper.BrasaviaBlueColor.ToAndroid());
                return;
            }

            // A background equal to the parameter's default Color value leaves the bar color
            // unchanged, and only the icon shade is set.
            if (backgroundColor != new Color())
            {
                // Transparent is shown as a white bar, and lightContent is forced off so the icons
                // stay dark and readable on it.
                if (backgroundColor == Color.Transparent)
                {
                    currentWindow.SetStatusBarColor(Styles.StyleHelper.BrasaviaWhiteColor.ToAndroid());
                    lightContent = false;
                }
                else
                {
                    currentWindow.SetStatusBarColor(backgroundColor.ToAndroid());
                }
            }

            // Clearing LightStatusBar gives light icons for dark backgrounds; setting it gives
            // dark icons. Other visibility flags are kept by the bit operations.
            if (lightContent)
            {
                int flags = (int) currentWindow.DecorView.SystemUiVisibility;
                flags &= ~(int) Android.Views.SystemUiFlags.LightStatusBar;
                currentWindow.DecorView.SystemUiVisibility = (Android.Views.StatusBarVisibility) flags;
            }
            else
            {
                int flags = (int) currentWindow.DecorView.SystemUiVisibility;
                flags |= (int) Android.Views.SystemUiFlags.LightStatusBar;
                currentWindow.DecorView.SystemUiVisibility = (Android.Views.StatusBarVisibility) flags;
            }        
        }
    }
}
