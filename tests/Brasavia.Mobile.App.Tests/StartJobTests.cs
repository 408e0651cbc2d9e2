/*
 * Covers start-up: the first launch to market selection, choosing market and language, onboarding
 * through the carousel and sign-up into the main tabs, a relaunch from the splash activity, and
 * going to background and back. The FirstStartFirst orderer runs this class while the app is still
 * at its first start, in name order. Later tests build on the state the earlier ones leave, and
 * some guard with EnsureMarketChosen or a check of the current page so they can also run alone.
 */
using System.Globalization;
using System.Linq;
using Android.App;
using Android.Content;
using Brasavia.Mobile.App.Common.Controls.Navigation;
using Brasavia.Mobile.App.Common.Service.Localization;
using Brasavia.Mobile.App.Droid;
using Brasavia.Mobile.App.Features.AppShell.Messages;
using Brasavia.Mobile.App.Features.Home;
using Brasavia.Mobile.App.Features.Startup;
using Brasavia.Mobile.App.Features.Startup.Popups;
using Brasavia.Mobile.App.Features.Store;
using GalaSoft.MvvmLight.Messaging;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xunit;

namespace Brasavia.Mobile.App.Tests
{
    /// <summary>Runs first (see FirstStartFirst), in name order, while the app is still at its first start.</summary>
    [TestCaseOrderer("Brasavia.Mobile.App.Tests.FirstStartFirst", "Brasavia.Mobile.App.Tests")]
    public class StartJobTests
    {
        [Fact]
        public void First_start_leaves_the_splash_for_market_selection()
        {
            // The shared app keeps the first page and location it reached after launch, so nothing
            // has to be navigated here.
            var app = AppHarness.Shared;

            Assert.IsType<SelectMarketView>(app.FirstPage);
            Assert.EndsWith("/selectmarket", app.FirstLocation);
        }

        [Fact]
        public void Market_choice_sets_culture_and_market_texts_and_needs_a_language()
        {
            var vm = (SelectMarketViewModel)AppHarness.WaitForPage<SelectMarketView>().BindingContext;
            // All four markets must be loaded before one is picked.
            AppHarness.Until(() => vm.IsLoaded && vm.Markets.Count == 4);

            // With no language chosen, the continue command cannot execute.
            vm.SelectedMarketLanguage = null;
            Assert.False(vm.GoToGoodStuff.CanExecute(null));

            // Market 4 offers Danish and English, and selecting it already switches both the
            // resource culture and the UI culture to da.
            vm.SelectedMarket = vm.Markets.Single(m => m.Id == 4);
            Assert.Equal(new[] { "da", "en" }, vm.MarketLanguages.Select(l => l.LanguageCode));
            Assert.Equal(("da", "da"), (AppResources.Culture.Name, CultureInfo.CurrentUICulture.Name));

            // Continuing saves market 4 with language da and loads that market's texts, so the
            // localized support email must match the DK resource.
            AppHarness.TapUntil(vm.GoToGoodStuff, () => AppHarness.CurrentPage is SelectStoreView);
            var settings = ViewModelLocator.Settings;
            Assert.Equal((4, "da"), (settings.SelectedMarket, settings.SelectedLanguageCode));
            Assert.Equal(AppResources_Market_DK.SupportEmail, Localizer.GetString("SupportEmail", true));
        }

        [Fact]
        public void Onboarding_shows_the_carousel_and_sign_up_then_leaves_for_the_main_tabs()
        {
            // Run alone, the test may still be on market selection, and it moves on from there
            // first.
            if (AppHarness.CurrentPage is SelectMarketView)
            {
                AppHarness.TapUntil(((SelectMarketViewModel)AppHarness.CurrentPage.BindingContext).GoToGoodStuff, () => AppHarness.CurrentPage is SelectStoreView);
            }
            // Skipping store selection leads on to onboarding.
            AppHarness.TapUntil(((SelectStoreViewModel)AppHarness.WaitForPage<SelectStoreView>().BindingContext).Skip, () => AppHarness.CurrentPage is BoardingView);

            var carousel = ((BoardingViewModel)AppHarness.CurrentPage.BindingContext).Carousel;
            AppHarness.Until(() => carousel.Sections.Count == 2);
            // The sections are checked in the order 2 then 1.
            Assert.Equal(new[] { AppResources.BoardingService_2_Title, AppResources.BoardingService_1_Title }, carousel.Sections.Select(s => s.Title));
            // The first Next moves to position 1; the second, on the last section, leads on to
            // sign-up.
            AppHarness.Tap(carousel.Next);
            Assert.Equal(1, carousel.SectionPosition);
            AppHarness.Tap(carousel.Next);
            var signUp = (SignUpViewModel)AppHarness.WaitForPage<SignUpView>().BindingContext;

            AppHarness.Tap(signUp.TellMeMore);
            Assert.IsType<TellMeMorePopup>(PopupNavigation.Instance.PopupStack.Last());
            // The popup is closed without animation and pumped before sign-up continues.
            PopupNavigation.Instance.PopAsync(false);
            AppHarness.Pump();

            // After onboarding, only the main shell item remains and the boarding route no longer
            // yields content.
            AppHarness.TapUntil(signUp.ContinueWithout, () => AppHarness.CurrentPage is HomeView);
            Assert.False(App.AppShell.InBoarding);
            Assert.Equal(new[] { NavigationHelper.MainShellItemUrl }, Shell.Current.Items.Select(i => i.Route));
            Assert.Null(Routing.GetOrCreateContent(NavigationHelper.BoardingUrl));
        }

        [Fact]
        public void Second_start_leaves_the_splash_for_the_home_tab_in_the_saved_language()
        {
            // Market 2 with Norwegian is saved before the restart, so the relaunch must come back
            // in nb.
            AppHarness.EnsureMarketChosen(2, "nb");
            var before = App.AppShell;

            // Finishing the top activity and launching the splash activity builds a new shell;
            // waiting for a different AppShell that is out of the splash shows the restart is
            // complete.
            ActivityManager.Top.Finish();
            AppHarness.Pump();
            ActivityManager.Launch(new Intent(Android.App.Application.Context, typeof(SplashActivity)));
            AppHarness.Until(() => App.AppShell != before && !App.AppShell.InSplash);

            AppHarness.WaitForPage<HomeView>();
            Assert.StartsWith("//" + NavigationHelper.MainShellItemUrl + "/" + NavigationHelper.HomeTabUrl, AppHarness.Location);
            Assert.Equal("nb", AppResources.Culture.Name);
            // A second start must not add the boarding shell item.
            Assert.DoesNotContain(Shell.Current.Items, i => i.Route == NavigationHelper.BoardingShellItemUrl);
        }

        [Fact]
        public void Sleep_and_resume_send_their_messages_and_keep_the_page()
        {
            AppHarness.EnsureMarketChosen();
            var page = AppHarness.CurrentPage;
            object suspended = null, resumed = null;
            // Both handlers are registered with the test instance as recipient, so the single
            // Unregister in finally removes them even when an assertion fails.
            Messenger.Default.Register<AppSuspendedMessage>(this, m => suspended = m);
            Messenger.Default.Register<AppResumedMessage>(this, m => resumed = m);
            try
            {
                // Going to background sends only the suspended message.
                ActivityManager.MoveToBackground();
                Assert.NotNull(suspended);
                Assert.Null(resumed);

                ActivityManager.MoveToForeground();
                AppHarness.Pump();
                // Resuming sends its message and keeps the very same page object.
                Assert.NotNull(resumed);
                Assert.Same(page, AppHarness.CurrentPage);
            }
            finally
            {
                Messenger.Default.Unregister(this);
            }
        }
    }
}
