/*
 * Hosts the Xamarin.Forms app in a portrait-locked Android activity. OnCreate registers the
 * platform bootstrapper, initializes the native and Forms libraries in order, loads App, and then
 * hooks global exception handlers that log through ViewModelLocator.Logger. The lifecycle
 * overrides send analytics events. The result callbacks route Facebook and Google sign-in results
 * and publish camera permission outcomes through the MvvmLight messenger.
 */
using Android.App;
using Android.Content.PM;
using Android.Runtime;
using GalaSoft.MvvmLight.Ioc;
using Xamarin.Forms.Platform.Android;
using Rg.Plugins.Popup;
using Xamarin;
using System.Threading.Tasks;
using System;
using Brasavia.Mobile.App.Droid.Auth.Login;
using Brasavia.Mobile.App.Features.Login;
using Android.Views;
using Brasavia.Mobile.App.Common.Controls.Svg;
using Brasavia.Mobile.App.Common.Controls;
using Brasavia.Mobile.App.Droid.Renderers.Lists.DragAndDropList;
using System.Linq;
using GalaSoft.MvvmLight.Messaging;
using Brasavia.Mobile.App.Common.Scan;

namespace Brasavia.Mobile.App.Droid
{
    [Activity(Label = "@string/appName", Name = "com.brasavia.search.MainActivity", Icon = "@mipmap/ic_launcher", RoundIcon = "@mipmap/ic_launcher_round", Theme = "@style/MainTheme", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize, ScreenOrientation = ScreenOrientation.Portrait)]
    public class MainActivity : FormsAppCompatActivity
    {
        protected override void OnCreate(Android.OS.Bundle savedInstanceState)
        {
            try
            {
                // Maps IPlatformBootstrapper to PlatformBootstrapper in the shared SimpleIoc
                // container before anything else runs, so code that resolves the interface later
                // gets the Android service registrations.
                SimpleIoc.Default.Register<IPlatformBootstrapper, PlatformBootstrapper>();

                // FormsAppCompatActivity reads both layout resources once base.OnCreate runs, so
                // they have to be assigned before that call.
                TabLayoutResource = Resource.Layout.Tabbar;
                ToolbarResource = Resource.Layout.Toolbar;

                // black status bar icons
                base.OnCreate(savedInstanceState);
                Plugin.CurrentActivity.CrossCurrentActivity.Current.Init(this, savedInstanceState);
                var options = this.Window.DecorView.SystemUiVisibility;

                // XOR flips the LightStatusBar bit rather than setting it: if the bit is clear
                // (0), it becomes set and the icons turn dark, but if the theme already set it,
                // this line clears it again.
                options ^= (StatusBarVisibility)SystemUiFlags.LightStatusBar;

                this.Window.DecorView.SystemUiVisibility = (StatusBarVisibility)options;

                ImageBrowser.Platform.Init(this);
                Xamarin.Forms.Forms.Init(this, savedInstanceState);
                Android.Glide.Forms.Init(this);
                CustomSvgImage.RegisterAssembly(typeof(App));

                Popup.Init(this);
                Xamarin.Essentials.Platform.Init(this, savedInstanceState);
                Xamarin.FormsMaps.Init(this, savedInstanceState);

                PlatformHelper.InitializeSingleton(new AndroidPlatformHelper());

                LinkerPreserve.Init();

                // LoadApplication comes after every Init call above, so App starts with the
                // platform helper, renderers and plugins already set up.
                LoadApplication(new App());

                // This handler records a new generic "Unknown error" exception rather than
                // args.ExceptionObject, so the original details do not reach the logger; the ?.
                // skips logging while Logger is still null.
                AppDomain.CurrentDomain.UnhandledException += (sender, args) =>
                {
                    ViewModelLocator.Logger?.TrackError(
                        new Exception("Unknown error")
                    );
                };

                TaskScheduler.UnobservedTaskException += (sender, args) =>
                {
                    ViewModelLocator.Logger?.TrackError(args.Exception);
                };

                AndroidEnvironment.UnhandledExceptionRaiser += (sender, args) =>
                {
                    ViewModelLocator.Logger?.TrackError(args.Exception);
                };

                ViewModelLocator.Analytics.Track("Android: Application created");
            }
            catch (TaskCanceledException) { }
            catch (Exception e)
            {
                // Any other startup failure is logged and then rethrown with its stack intact,
                // while a TaskCanceledException is swallowed without logging and OnCreate simply
                // returns.
                ViewModelLocator.Logger.TrackError(e);
                throw;
            }
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Android.Content.Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            // The Facebook and Google checks are separate ifs, so each callback only sees the
            // request codes it claims.
            if (Xamarin.Facebook.FacebookSdk.IsFacebookRequestCode(requestCode))
            {
                FacebookLoginManager.CallbackManager.OnActivityResult(requestCode, (int)resultCode, data);
            }

            // Eesult returned from launching the Intent from GoogleSignInClient.getSignInIntent(...); 
            if (requestCode == 9001)
            {
                var signInResult = Android.Gms.Auth.Api.Auth.GoogleSignInApi.GetSignInResultFromIntent(data);
                GoogleLoginManager.HandleCallback(signInResult);
            }
        }

        protected override void OnResume()
        {
            base.OnResume();
            ViewModelLocator.Analytics.Track("Android: Application resumed");
        
        }

        protected override void OnStop()
        {
            // Here analytics is tracked before base.OnStop, whereas OnStart and OnResume track
            // after their base calls.
            ViewModelLocator.Analytics.Track("Android: Application stopped");
            base.OnStop();
        }

        protected override void OnStart()
        {
            try
            {
                base.OnStart();
                ViewModelLocator.Analytics.Track("Android: Application started");
            }
            catch (Exception e)
            {
                ViewModelLocator.Logger.TrackError(e);
                throw;
            }
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
            try
            {
                // Essentials gets every permission result first, whatever the request code, so
                // that its own pending permission requests complete.
                Xamarin.Essentials.Platform.OnRequestPermissionsResult(requestCode, permissions, grantResults);

                // 8001 is the camera permission request; it counts as granted only if every
                // requested permission was granted, and an empty result array counts as
                // denied.
                if (requestCode == 8001)
                {
                    Messenger.Default.Send(new CameraPermissionMessage(grantResults.Length > 0 && grantResults.All(r => r == Permission.Granted), this));
                }

                base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            }
            catch (Exception e)
            {
                ViewModelLocator.Logger.TrackError(e);
                throw;
            }
        }
    }
}
