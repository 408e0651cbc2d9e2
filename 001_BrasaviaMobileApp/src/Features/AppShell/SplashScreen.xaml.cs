/*
 * Splash page that leaves the splash screen through the app shell either when its animation
 * finishes or, as a fallback, two seconds after the page appears.
 */
using System.Threading.Tasks;
using Brasavia.Mobile.App.Common.Service.Logging;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

namespace Brasavia.Mobile.App.Features.AppShell
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SplashScreen : ContentPage
    {
        public SplashScreen()
        {
            InitializeComponent();
        }

        private void AnimationView_OnFinish(object sender, System.EventArgs e)
        {
            animationView.PauseAnimation();
            App.AppShell.LeaveSplashScreen();
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            try
            {
                // Safety delay
                await Task.Delay(2000);

                // The InSplash check keeps the fallback from leaving a second time when the
                // animation already did so; the analytics event records that the fallback path was
                // used.
                if (App.AppShell.InSplash)
                {
                    App.AppShell.LeaveSplashScreen();
                    ViewModelLocator.Analytics.Track("LeaveSplashScreenAfterDelay", AnalyticsAreas.AppShell, AnalyticsSeverity.Detailed);
                }
            }
            catch (System.Exception e)
			{
                // The async void handler catches here so that a failure is logged instead of
                // escaping the page lifecycle call.
                ViewModelLocator.Logger.TrackError(e, false);
            }
        }
    }
}
