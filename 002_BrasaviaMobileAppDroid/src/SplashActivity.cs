/*
 * Launcher activity shown with the splash theme. It flips the light-status-bar flag, runs
 * LinkerPreserve.Init, starts MainActivity and finishes itself, and NoHistory keeps it out of the
 * back stack.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using AndroidX.AppCompat.App;

namespace Brasavia.Mobile.App.Droid
{
    [Activity(Label = "@string/appName", Icon = "@mipmap/ic_launcher", RoundIcon = "@mipmap/ic_launcher_round",
        Theme = "@style/SplashTheme", MainLauncher = true, NoHistory = true, ScreenOrientation = ScreenOrientation.Portrait)]
    public class SplashActivity : AppCompatActivity
    {        
        protected override void OnCreate(Android.OS.Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            int flags = (int) Window.DecorView.SystemUiVisibility;
            // XOR toggles the flag: it ends up set if it was clear and clear if it was set.
            flags ^= (int) Android.Views.SystemUiFlags.LightStatusBar;
            Window.DecorView.SystemUiVisibility = (Android.Views.StatusBarVisibility) flags;
            LinkerPreserve.Init();
            var intent = new Intent(this, typeof(MainActivity));
            StartActivity(intent);
            Finish();

        }
    }
}
