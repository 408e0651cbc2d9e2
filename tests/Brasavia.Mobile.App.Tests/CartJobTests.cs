/*
 * Drives the cart tab through AppHarness. OpenCart sets market and store, fills the cart service
 * directly, then opens the cart tab and waits until its view model has settled. The tests check
 * totals, badge, row warnings, removal, clearing, sharing, saving as a list and store limitations
 * against that state. Lines renders the service's cart as idxquantity with +service suffixes, so
 * assertions compare the stored cart, not the view. SignIn goes through the sign-in page and
 * returns early when the expected user is already signed in.
 */
using System.IO;
using System.Linq;
using System.Threading;
using Brasavia.Mobile.App.Common.Controls;
using Brasavia.Mobile.App.Common.Controls.List;
using Brasavia.Mobile.App.Common.Controls.Navigation;
using Brasavia.Mobile.App.Common.Service.Localization;
using Brasavia.Mobile.App.Common.Service.Settings;
using Brasavia.Mobile.App.Droid.Renderers;
using Brasavia.Mobile.App.Features.AppShell;
using Brasavia.Mobile.App.Features.Car;
using Brasavia.Mobile.App.Features.Cart;
using Brasavia.Mobile.App.Features.Profile;
using Brasavia.Stub.Packages;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;

namespace Brasavia.Mobile.App.Tests
{
    /// <summary>The cart tab.</summary>
    public class CartJobTests
    {
        /// <summary>Market 1 (English) and the store chosen, the main tabs shown, no dialog open.</summary>
        internal static void Ready(int storeId)
        {
            AppHarness.EnsureMarketChosen(1, "en");
            AppHarness.EnsureStoreChosen(storeId);
        }

        /// <summary>The cart holding the given articles, then the cart tab opened from Home.</summary>
        internal static CartViewModel OpenCart(int storeId, params (string id, int quantity)[] articles)
        {
            Ready(storeId);
            // The cart is refilled while Home is shown, so the cart tab is only opened after its
            // contents are set.
            Shell.Current.GoToAsync("///" + NavigationHelper.HomeTabUrl);
            AppHarness.Pump();
            var cart = ViewModelLocator.CartService;
            cart.ClearCartAsync(CancellationToken.None).Wait();
            cart.AddItemsAsync(articles, CancellationToken.None).Wait();
            // Pops the cart tab back to its root before switching to it, so the test lands on the
            // cart list even if an earlier test left a deeper page there.
            App.AppShell.PopTabToRootAsync(NavigationHelper.CartTabUrl, false);
            Shell.Current.GoToAsync("///" + NavigationHelper.CartTabUrl);
            var vm = (CartViewModel)AppHarness.WaitForPage<CartView>().BindingContext;
            // Counts rows against the arguments, which assumes distinct article ids. For example,
            // two articles mean Items.Count 2 and HasSummary true, and no articles mean HasSummary
            // false.
            AppHarness.Until(() => !vm.IsBusyGroup && vm.Items.Count == articles.Length && vm.HasSummary == articles.Any());
            AppHarness.Pump();
            return vm;
        }

        /// <summary>Signs anna in through the sign-in page's identity-server button (the browser stand-in follows the redirects).</summary>
        internal static void SignIn()
        {
            Ready(121);
            var settings = ViewModelLocator.Settings;
            // Returns early when the stored identity already has this username, so repeated calls
            // do not sign in twice.
            if (settings.GetIdentityAsync().Result?.Username == "anna")
                return;
            // The shop is told which user to sign in as before the identity-server button is
            // tapped.
            AppHarness.Shared.Shop.SignInUser = "anna";
            AppHarness.Tap(new Command(async () => await NavigationHelper.LogInAsync()));
            var vm = AppHarness.WaitForPage<SignInView>().ViewModel;
            AppHarness.Until(() => vm.IsIdSrvSignInAvailable);
            AppHarness.Tap(vm.SignInIdSrv);
            // Done only when a customer is stored and the app has left the sign-in page.
            AppHarness.Until(() => settings.GetCustomerAsync().Result != null && !(AppHarness.CurrentPage is SignInView));
        }

        /// <summary>The dialog on screen (alert, action sheet or prompt): types the text, taps the button.</summary>
        internal static string CartBadge => Badge.GetText(App.AppShell.CurrentItem.Items.First(t => t.Route == NavigationHelper.CartTabUrl));

        /// <summary>
        /// Example: one 1234567 with S1 plus three 3456789 reads "1234567x1+S1,3456789x3". Lines
        /// without services get no suffix, and an empty cart gives "".
        /// </summary>
        internal static string Lines() => string.Join(",", ViewModelLocator.CartService.GetCartAsync(CancellationToken.None).Result.Items
            .Select(x => $"{x.ArticleId}x{x.Quantity}" + string.Concat((x.SelectedServices ?? new()).Select(s => "+" + s.ServiceId))));

        [Fact]
        public void Cart_shows_the_lines_and_totals_and_follows_quantity_and_service_changes()
        {
            var vm = OpenCart(121, ("1234567", 1), ("3456789", 2));

            Assert.Equal(new[] { "1234567", "3456789" }, vm.Items.Select(x => x.ArticleId));
            Assert.Equal("1,757:-", vm.SumText);
            Assert.Null(vm.DiscountText);
            // The badge counts units, not lines: 1 + 2 = 3.
            Assert.Equal("3", CartBadge);

            // The stepper sets the quantity: three of 3456789 reach its "3 for 299" tier.
            vm.Items[1].Quantity = 3;
            // Worked: 3456789 costs 129 (258 for two) and 1234567 costs 1,757 - 258 = 1,499. Three
            // at the 299 tier give 1,499 + 299 = 1,798, and the discount is 3 × 129 - 299 = 88.
            AppHarness.Until(() => vm.SumText == "1,798:-");
            Assert.Equal("-88:-", vm.DiscountText);
            Assert.Equal("4", CartBadge);

            AppHarness.Tap(vm.Items[0].Services.Single(s => s.ServiceId == "S1").AddServiceCommand);
            // Service S1 adds 299 on top: 1,798 + 299 = 2,097.
            AppHarness.Until(() => vm.SumText == "2,097:-");
            Assert.Equal("299:-", vm.ServiceText);
            Assert.Equal("1234567x1+S1,3456789x3", Lines());
        }

        [Fact]
        public void Head_renderers_draw_the_cart_badge_the_cart_list_and_the_plate_entry()
        {
            OpenCart(121, ("1234567", 1), ("3456789", 2));

            var bar = ProfileJobTests.Views(Platform.GetRenderer(Shell.Current).View).OfType<Google.Android.Material.BottomNavigation.BottomNavigationView>().Single();
            var tabs = Shell.Current.CurrentItem.Items;
            // The native bottom-navigation badge at the cart tab's index must show the same count
            // as the shell badge.
            Assert.Equal("3", bar.GetBadge(tabs.IndexOf(tabs.First(t => t.Route == NavigationHelper.CartTabUrl))).Text);
            var list = (CustomListViewRenderer)Platform.GetRenderer(ProfileJobTests.All(AppHarness.CurrentPage).OfType<PickableList>().Single());
            // A created native control shows that the custom list renderer ran.
            Assert.NotNull(list.Control);

            CarJobTests.Go(NavigationHelper.LorderenSelectCarUrl);
            var entry = ProfileJobTests.All(AppHarness.WaitForPage<CarSelectorView>()).OfType<CustomEntry>().Single();
            // The plate entry's renderer must have replaced the native background with a
            // GradientDrawable.
            Assert.IsType<Android.Graphics.Drawables.GradientDrawable>(((CustomEntryRenderer)Platform.GetRenderer(entry)).Control.Background);
        }

        [Fact]
        public void Cart_rows_warn_of_the_household_limit_and_the_store_stock()
        {
            var vm = OpenCart(121, ("6789012", 3), ("2345680", 3), ("2345679", 1), ("3456789", 1));

            // One warning per row, in cart order: household cap of 2, stock exceeded, out-of-stock
            // notice, then none for the last row.
            Assert.Equal(new[]
            {
                string.Format(AppResources.Cart_Stock_MaxQuantityHousehold, 2), AppResources.Cart_Stock_OutOfStockExceededQuantity,
                AppResources.Cart_Stock_OutOfStockDisclaimer, null
            }, vm.Items.Select(x => x.WarningText));
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void Cart_row_is_removed_only_after_the_confirmation(bool confirm)
        {
            var vm = OpenCart(121, ("1234567", 1), ("3456789", 2));
            var row = vm.Items[0];

            // The extra-actions sheet is answered with Remove, which opens a confirmation sheet;
            // each Sheet() result is taken before that sheet is answered.
            AppHarness.Tap(row.AdditionalActions, row);
            var menu = AppHarness.Sheet();
            AppHarness.AnswerSheet(AppResources.Common_Remove);
            var question = AppHarness.Sheet();
            AppHarness.AnswerSheet(confirm ? AppResources.Common_Remove : AppResources.Alert_Cancel);
            AppHarness.Pump();

            Assert.Equal(row.Title, menu.Title);
            Assert.Equal(new[] { AppResources.Common_Add, AppResources.Common_Remove }, menu.Rows);
            Assert.Equal(AppResources.Common_RemoveArticleListItemQuestion, question.Title);
            Assert.Equal(new[] { AppResources.Common_Remove }, question.Rows);
            // Cancel keeps both lines. Confirming leaves 3456789x2, whose sum is 2 × 129 = 258.
            Assert.Equal(confirm ? "3456789x2" : "1234567x1,3456789x2", Lines());
            Assert.Equal(confirm ? 1 : 2, vm.Items.Count);
            Assert.Equal(confirm ? "258:-" : "1,757:-", vm.SumText);
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void Cart_is_cleared_only_after_ok(bool ok)
        {
            var vm = OpenCart(121, ("1234567", 1), ("3456789", 2));

            AppHarness.Tap(vm.Clear);
            AppHarness.AnswerSheet(ok ? AppResources.Alert_OK : AppResources.Alert_Cancel);

            Assert.Equal(ok ? "" : "1234567x1,3456789x2", Lines());
            Assert.Equal(!ok, vm.HasItems);
            Assert.Equal(!ok, vm.HasSummary);
            // An emptied cart shows no badge text at all (null, not "0").
            Assert.Equal(ok ? null : "3", CartBadge);
        }

        [Fact]
        public void Cart_is_shared_as_a_pdf()
        {
            var vm = OpenCart(121, ("1234567", 1));
            // Cleared so that the single recorded request can only be the share.
            Recorded.DeviceRequests.Clear();

            AppHarness.Tap(vm.Share);
            AppHarness.Until(() => Recorded.DeviceRequests.Any());

            var request = Recorded.DeviceRequests.Single();
            Assert.Equal("Share", request.Kind);
            // The shared file must begin with the PDF header.
            Assert.StartsWith("%PDF", File.ReadAllText(request.Target));
        }

        [Theory]
        [InlineData("Picnic")]
        [InlineData("")]
        public void Cart_is_saved_as_a_list_unless_the_name_is_empty(string name)
        {
            SignIn();
            var vm = OpenCart(121, ("1234567", 1), ("3456789", 2));
            var shop = AppHarness.Shared.Shop;
            // Lists are cleared so that any list found afterwards was made by this save.
            shop.WishLists.Clear();

            AppHarness.Tap(vm.SaveAsList);
            AppHarness.Answer(AppResources.Alert_OK, name);

            // An empty name saves nothing, and the test returns before waiting for a confirmation.
            if (name == "")
            {
                Assert.Empty(shop.WishLists);
                return;
            }
            AppHarness.Until(() => vm.ConfirmationMessage != null);
            var list = shop.WishLists.Values.Single();
            Assert.Equal("Picnic", list.Name);
            Assert.Equal("1234567x1,3456789x2", string.Join(",", list.Items.Select(i => $"{i.ArticleId}x{i.Quantity}")));
        }

        [Fact]
        public void Cart_shows_the_limitations_the_server_reports_for_the_store()
        {
            var vm = OpenCart(150, ("1234567", 1));

            // Store 150 reports a pay-and-collect limitation; the same cart at store 121 reports
            // none.
            AppHarness.Until(() => vm.HasCartLimitations);
            Assert.Contains(vm.CartLimitations, l => l.Identifier == "PAY_AND_COLLECT" && l.Text == "Kristianstad: pay and collect is not offered.");

            vm = OpenCart(121, ("1234567", 1));
            Assert.False(vm.HasCartLimitations);
        }
    }
}
