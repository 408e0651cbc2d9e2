/*
 * Exercises the Profile tab's rows and sections through the Forms view tree and their view models.
 * Effects are checked where they land: device requests, the shared shop data, the app's settings
 * and its cache. Children and All walk the logical tree and add a ListView's header and footer,
 * which aren't logical children. TapRow uses them to find a SettingsRow by its text and fire its
 * first tap gesture. Several tests change shared state (notifications, newsletter, market, chosen
 * tiles, sign-in) and put it back at the end, some in finally, so later tests start from the same
 * state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Brasavia.Mobile.App.Business.Startup.AppAreas;
using Brasavia.Mobile.App.Common.Controls.Login;
using Brasavia.Mobile.App.Common.Controls.Navigation;
using Brasavia.Mobile.App.Common.Service.Localization;
using Brasavia.Mobile.App.Features.Home;
using Brasavia.Mobile.App.Features.Profile;
using Brasavia.Mobile.App.Features.Profile.Controls;
using Brasavia.Mobile.App.Features.Profile.Pages;
using Brasavia.Mobile.App.Features.Profile.Sections;
using Brasavia.Stub.Packages;
using GalaSoft.MvvmLight.Ioc;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xunit;

namespace Brasavia.Mobile.App.Tests
{
    /// <summary>The profile's settings, newsletter, customer service, app info and discount code.</summary>
    public class ProfileJobTests
    {
        /// <summary>What the element holds, a list's header and footer included.</summary>
        internal static IEnumerable<Element> Children(Element e) => ((IElementController)e).LogicalChildren
            .Concat(e is ListView list ? new[] { list.Header, list.Footer }.OfType<Element>() : Enumerable.Empty<Element>());

        /// <summary>The element and all under it.</summary>
        internal static IEnumerable<Element> All(Element e) => new[] { e }.Concat(Children(e).SelectMany(All));

        /// <summary>A native view and the views it holds.</summary>
        internal static IEnumerable<Android.Views.View> Views(Android.Views.View v) => new[] { v }.Concat((v as Android.Views.ViewGroup)?.Children.SelectMany(Views) ?? Enumerable.Empty<Android.Views.View>());

        /// <summary>The Profile tab of market/language, scrolled to the row showing the text, tapped as a user taps it.</summary>
        internal static void TapRow(string text, int market = 1, string language = "en")
        {
            // The market and language are chosen first; callers pass row text already taken from
            // the resources.
            AppHarness.EnsureMarketChosen(market, language);
            var profile = StoreHomeJobTests.ToTabRoot<ProfileView>(NavigationHelper.ProfileTabUrl);
            SettingsRow row = null;
            // The tree is searched again on each poll, since rows can appear after the tab does;
            // the assignment keeps the match for the lines below.
            AppHarness.Until(() => (row = All(profile).OfType<SettingsRow>().FirstOrDefault(r => r.Text == text)) != null);
            // Only the first gesture recognizer is used, and it must be a TapGestureRecognizer or
            // the cast throws.
            var tap = (TapGestureRecognizer)row.GestureRecognizers[0];
            AppHarness.Tap(tap.Command, tap.CommandParameter);
        }

        /// <summary>
        /// Takes the last request of that kind only, so requests of other kinds recorded after it
        /// don't matter.
        /// </summary>
        private static string LastRequest(string kind) => Recorded.DeviceRequests.Last(r => r.Kind == kind).Target;

        [Fact]
        public void Notifications_row_opens_the_settings_whose_switch_turns_device_notifications_on_and_off()
        {
            TapRow(AppResources.ProfileView_AppSettings_Notifications);
            var page = AppHarness.WaitForPage<NotificationSettingsView>();
            var vm = (NotificationSettingsViewModel)page.BindingContext;
            var row = All(page).OfType<SettingsRowWithSwitch>().Single();
            // The service comes from the same container the app uses, so its state is the one the
            // page changes.
            var service = SimpleIoc.Default.GetInstance<Common.Service.Notifications.INotificationsService>();

            // Setting IsToggled changes vm.Enabled and the device setting at once; both are
            // asserted without a wait.
            row.IsToggled = true;
            Assert.True(vm.Enabled && service.CheckIfEnabled());
            row.IsToggled = false;
            Assert.False(vm.Enabled || service.CheckIfEnabled());

            // Enabling the service outside the page and opening the page again checks that the
            // switch reads the device state when the page loads, which is why a wait follows.
            service.Enable();
            AccountJobTests.Go(() => NavigationHelper.NavigateBackAsync());
            TapRow(AppResources.ProfileView_AppSettings_Notifications);
            row = All(AppHarness.WaitForPage<NotificationSettingsView>()).OfType<SettingsRowWithSwitch>().Single();
            AppHarness.Until(() => row.IsToggled);
            // Notifications are left off for the tests that follow.
            service.Disable();
            AccountJobTests.Go(() => NavigationHelper.NavigateBackAsync());
        }

        [Fact]
        public void Newsletter_and_interests_changed_on_the_page_are_saved_on_the_server_when_leaving()
        {
            AppHarness.EnsureMarketChosen(1, "en");
            AppHarness.SignIn("anna");
            var user = AppHarness.Shared.Shop.User("anna");
            TapRow(AppResources.ProfileView_MyBrasavia_SubscribeToNewsletter);
            var vm = (SubscribeToNewsletterViewModel)AppHarness.WaitForPage<SubscribeToNewsletterView>().BindingContext;
            // Four interests are expected, with 1 and 3 checked to begin with.
            AppHarness.Until(() => vm.Interests.Count == 4);
            Assert.True(vm.SubscribedToNewsletter);
            Assert.Equal(new[] { 1, 3 }, vm.Interests.Where(i => i.Checked).Select(i => i.Id));
            try
            {
                // Checking Cycling and unchecking Car turns {1, 3} into {2, 3}, so Cycling is 2
                // and Car is 1.
                vm.Interests.Single(i => i.Title == "Cycling").Checked = true;
                vm.Interests.Single(i => i.Title == "Car").Checked = false;
                vm.SubscribedToNewsletter = false;
                // Turning the newsletter off disables every interest checkbox, yet the changes
                // made before are still saved.
                Assert.All(vm.Interests, i => Assert.False(i.IsEnabled));
                // Nothing is saved until the page is left, so the server check comes after going
                // back.
                AccountJobTests.Go(() => NavigationHelper.NavigateBackAsync());

                // Interests are sorted before comparing, so the order in which they are stored
                // doesn't matter.
                AppHarness.Until(() => !user.Newsletter.Contains(1) && user.Interests.OrderBy(i => i).SequenceEqual(new[] { 2, 3 }));
            }
            finally
            {
                // Restores the newsletter and interests under the shop lock, even when an
                // assertion fails.
                lock (AppHarness.Shared.Shop.Gate)
                    (user.Newsletter, user.Interests) = (new List<int> { 1 }, new List<int> { 1, 3 });
            }
        }

        /// <summary>
        /// Row texts are given as resource key names, because attribute arguments must be
        /// constants, and are looked up through AppResources.Culture.
        /// </summary>
        [Theory]
        [InlineData(1, "en", "ProfileView_CustomerSection_GiveFeedback", typeof(FeedBackView), "https://www.example.com/android")]
        [InlineData(2, "nb", "ProfileView_CustomerSection_CommonQuestions", typeof(CommonQuestionsView), "https://www.example.com/common-questions-url")]
        public void Feedback_and_common_questions_open_the_market_page_in_the_browser(int market, string language, string row, Type view, string url)
        {
            TapRow(AppResources.ResourceManager.GetString(row, AppResources.Culture), market, language);
            AppHarness.Until(() => view.IsInstanceOfType(AppHarness.CurrentPage));

            // Both view models expose a TapCommand named OpenLink; reading it by reflection lets
            // one test body serve both page types.
            AppHarness.Tap((Common.Commands.TapCommand)AppHarness.CurrentPage.BindingContext.GetType().GetProperty("OpenLink").GetValue(AppHarness.CurrentPage.BindingContext));

            // The URL depends on the market chosen.
            Assert.Equal(url, LastRequest("Browser"));
            AccountJobTests.Go(() => NavigationHelper.NavigateBackAsync());
        }

        [Fact]
        public void Customer_service_calls_and_mails_the_market_contact_and_rating_opens_the_store_page()
        {
            AppHarness.EnsureMarketChosen(2, "nb");
            var section = ((ProfileViewModel)StoreHomeJobTests.ToTabRoot<ProfileView>(NavigationHelper.ProfileTabUrl).BindingContext).CustomerServiceSection;
            // The section loads the market's contact asynchronously, so the taps wait until its
            // email is set.
            AppHarness.Until(() => section.Email == "support@example.com");

            AppHarness.Tap(section.Call);
            AppHarness.Tap(section.SendEmail);
            AppHarness.Tap(section.ShowRatingOptionsCommand);

            // The three taps add one request of each kind, and LastRequest picks out each kind
            // separately.
            Assert.Equal(("+46 000 00 00", "support@example.com"), (LastRequest("PhoneDialer"), LastRequest("Email")));
            Assert.EndsWith(" Google Play", section.ProfileViewCustomerSectionRatingText);
            // Rating opens the store page for this package, recorded as the Data of the last
            // intent in ActivityManager.OpenedElsewhere.
            Assert.Equal("market://details?id=" + Xamarin.Essentials.AppInfo.PackageName, ActivityManager.OpenedElsewhere.Last().Data.ToString());

            // A market with its own contact (4 holds one) is mailed there, not at the shared address.
            var settings = ViewModelLocator.Settings;
            try
            {
                // Changing the settings' market is enough for the section to load that market's
                // contact, as the wait shows.
                settings.SelectedMarket = 4;
                settings.SelectedLanguageCode = "nb";
                AppHarness.Until(() => section.Email == "support.dk@example.com");
                AppHarness.Tap(section.SendEmail);
                Assert.Equal("support.dk@example.com", LastRequest("Email"));
            }
            finally
            {
                // Market 2 in Norwegian is restored in finally, as the test started with it.
                settings.SelectedMarket = 2;
                settings.SelectedLanguageCode = "nb";
            }
        }

        [Fact]
        public void App_info_shows_the_version_and_the_developer_buttons_clear_the_cache_and_the_user_data()
        {
            AppHarness.EnsureMarketChosen(1, "en");
            AppHarness.SignIn("anna");
            var profile = StoreHomeJobTests.ToTabRoot<ProfileView>(NavigationHelper.ProfileTabUrl);
            var info = ((ProfileViewModel)profile.BindingContext).AppInfoSection;
            // Rows are filtered by BindingContext so value rows of other sections aren't compared.
            var rows = All(profile).OfType<SettingsRowWithValue>().Where(r => r.BindingContext == info).ToList();
            // The version row comes first, then the environment, which reads "Prod".
            Assert.Equal(new[] { Xamarin.Essentials.AppInfo.VersionString, "Prod" }, rows.Select(r => r.Value));
            Assert.True(info.IsDebugMode);
            var cache = SimpleIoc.Default.GetInstance<Common.Service.Cache.ILocalMachineCache>();
            // The entry lives an hour, so it can't expire during the test; a null created date
            // afterwards shows ClearCache removed it.
            cache.InsertObjectAsync("profile-test", "kept", TimeSpan.FromHours(1)).Wait();

            AppHarness.Tap(info.ClearCache);
            Assert.Null(cache.GetCreatedDateAsync("profile-test").Result);

            AppHarness.Tap(info.ClearUserData);
            // Both the identity and the customer must be gone; the wait covers the asynchronous
            // clear.
            AppHarness.Until(() => ViewModelLocator.Settings.GetIdentityAsync().Result == null && ViewModelLocator.Settings.GetCustomerAsync().Result == null);
            // The market is chosen again after the user data is cleared, for the tests that
            // follow.
            AppHarness.EnsureMarketChosen(1, "en");
        }

        [Fact]
        public void Discount_code_tile_shows_the_membership_qr_or_asks_to_sign_in()
        {
            var home = StoreHomeJobTests.OnHome();
            // Signing out makes the tile ask for sign-in instead of showing the code.
            AppHarness.SignOut();
            var areas = SimpleIoc.Default.GetInstance<IAppAreaService>();
            var before = areas.GetSelectedTileKeysAsync().Result.ToList();
            // The DiscountCode tile is appended to the chosen tiles; before keeps the old list so
            // it can be restored at the end.
            areas.SetSelectedTileKeysAsync(before.Append(StartPageTileTypeEnum.DiscountCode).ToList()).Wait();
            HomeTileViewModel tile = null;
            // The assignment inside the wait keeps the tile once it appears.
            AppHarness.Until(() => (tile = home.AppAreas.FirstOrDefault(t => t.TileType == StartPageTileTypeEnum.DiscountCode)) != null);

            AppHarness.Tap(tile.Select);
            var login = (LoginToEnablePopup)PopupNavigation.Instance.PopupStack.Last();
            Assert.Equal(AppResources.LoginToViewDiscountCodeView_Description, login.Description);
            var card = All(login).OfType<View>().Last(v => v.GestureRecognizers.Any()); // the innermost: the one a tap reaches
            // Every tap recognizer on that view is fired, as a real tap would fire each of them.
            foreach (TapGestureRecognizer tap in card.GestureRecognizers)
                tap.SendTapped(card);
            AppHarness.WaitForPage<SignInView>();
            // Tapping the card opens the sign-in page and leaves no popup open.
            Assert.Empty(PopupNavigation.Instance.PopupStack);
            AccountJobTests.Go(() => NavigationHelper.NavigateBackAsync());

            AppHarness.SignIn("anna");
            var profile = (ProfileViewModel)StoreHomeJobTests.ToTabRoot<ProfileView>(NavigationHelper.ProfileTabUrl).BindingContext;
            AppHarness.Until(() => profile.MyBrasavia.IsLoggedIn);
            // The QR popup is opened both from the tile and from the profile section, and both
            // must show the same customer.
            foreach (var show in new[] { tile.Select, profile.MyBrasavia.ShowQrCode })
            {
                AppHarness.Tap(show);
                var qr = (QRCodePopupViewModel)PopupNavigation.Instance.PopupStack.Last().BindingContext;
                // The customer number is the signed-in user's.
                Assert.Equal("1000123", qr.CustomerNumber);
                Assert.StartsWith("iVBOR", qr.QrCode);
                // PopAllAsync isn't awaited; Pump lets it finish before the next pass reads
                // PopupStack.
                PopupNavigation.Instance.PopAllAsync(false);
                AppHarness.Pump();
            }
            // The original tile choice is restored and pumped, so the home page is as it was
            // before.
            areas.SetSelectedTileKeysAsync(before).Wait();
            AppHarness.Pump();
        }
    }
}
