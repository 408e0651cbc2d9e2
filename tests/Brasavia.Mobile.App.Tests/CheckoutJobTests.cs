/*
 * UI tests drive the checkout through AppHarness against the stub shop, from a filled cart to the
 * payment web view and the order confirmation. The helpers chain together: OpenCheckout signs in
 * and opens the cart, Checkout chooses "Pay and collect" in the popup and waits for a loaded
 * checkout page, and OpenPayment picks store pickup with another pickup person and moves on to the
 * payment page. Payment happens by raising web-view navigation events for links found in the
 * page's HTML. The tests share the shop's order list, the popup stack and the recorded device
 * requests. They take counts or clear lists before acting so that only their own effects are
 * compared.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Brasavia.Mobile.App.Common.Controls;
using Brasavia.Mobile.App.Common.Controls.Login;
using Brasavia.Mobile.App.Common.Controls.Navigation;
using Brasavia.Mobile.App.Common.Service.Localization;
using Brasavia.Mobile.App.Common.Enums;
using Brasavia.Mobile.App.Features.Cart;
using Brasavia.Mobile.App.Features.Checkout;
using Brasavia.Mobile.App.Features.Checkout.Popup;
using Brasavia.Mobile.App.Features.Lists.Popup;
using Brasavia.Mobile.App.Features.Profile;
using Brasavia.Mobile.App.Features.Store.Popup;
using Brasavia.Stub.Packages;
using Com.Google.Android.Play.Core.Review;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xunit;

namespace Brasavia.Mobile.App.Tests
{
    /// <summary>Checkout from the cart, the payment page and the confirmation.</summary>
    public class CheckoutJobTests
    {
        /// <summary>Signed in as anna, the cart at store 121 holding the articles, "Pay and collect" chosen in the cart.</summary>
        private static CheckoutViewModel OpenCheckout(params (string id, int quantity)[] articles)
        {
            // Signing in comes before the cart opens, so the checkout is reached signed in; the
            // signed-out test reaches it through Ready and SignOut instead.
            CartJobTests.SignIn();
            return Checkout(CartJobTests.OpenCart(121, articles));
        }

        /// <summary>"Pay and collect" chosen in the cart shown: the checkout page.</summary>
        private static CheckoutViewModel Checkout(CartViewModel cart)
        {
            AppHarness.Tap(cart.SelectCheckoutType);
            // The checkout-type popup is pushed asynchronously, so reading the last popup straight
            // after the tap could find an empty stack.
            AppHarness.Until(() => PopupNavigation.Instance.PopupStack.Any());
            var popup = (SelectCheckoutTypePopupViewModel)PopupNavigation.Instance.PopupStack.Last().BindingContext;
            // Asserting the option is offered makes a cart without "Pay and collect" fail here,
            // not at the next tap.
            Assert.True(popup.ShowPayAndCollect);
            AppHarness.Tap(popup.PayAndCollect);
            var vm = (CheckoutViewModel)AppHarness.WaitForPage<CheckoutView>().BindingContext;
            // Returns only once the delivery groups have loaded and the checkout lists as many
            // lines as the cart; Pump then lets the remaining UI work run before the caller
            // inspects the page.
            AppHarness.Until(() => vm.Delivery.HasDeliveryGroups && vm.Items.Count == cart.Items.Count);
            AppHarness.Pump();
            return vm;
        }

        /// <summary>Pickup in the store chosen, another pickup person given, "Next" tapped: the payment page.</summary>
        private static CheckoutOverviewAndPayView OpenPayment()
        {
            var vm = OpenCheckout(("1234567", 1), ("3456789", 2));
            // Picks the option by its identifier in the first delivery group; Single throws if the
            // store offers none or several.
            AppHarness.Tap(vm.Delivery.DeliveryGroups[0].DeliveryOptions.Single(o => o.Identifier == "BRASAVIA_STORE").Select);
            var person = vm.Delivery.OtherPickupPerson;
            // The name set here becomes the draft order's PickupName, which the payment test reads
            // as "Bo Ek".
            person.UseOtherPickupPerson = true;
            person.OtherPickupPersonFirstName = "Bo";
            person.OtherPickupPersonLastName = "Ek";
            AppHarness.Tap(vm.NextStepCommand);
            var page = AppHarness.WaitForPage<CheckoutOverviewAndPayView>();
            // Html stays null until the payment page has loaded its content; the null check also
            // covers a container whose Content is not yet set.
            AppHarness.Until(() => WebView(page)?.Html != null);
            return page;
        }

        /// <summary>
        /// The web view is the content of the page's element named "WebViewContainer"; a page
        /// without that structure fails the casts.
        /// </summary>
        private static CustomWebView WebView(Page page) => (CustomWebView)((ContentView)page.FindByName("WebViewContainer")).Content;

        /// <summary>The user taps a link in the web view: the platform reports the navigation to the page.</summary>
        private static void TapLink(CustomWebView web, string url) =>
            ((IWebViewController)web).SendNavigating(new WebNavigatingEventArgs(WebNavigationEvent.NewPage, new UrlWebViewSource { Url = url }, url));

        /// <summary>The checkout list's footer (totals, redeem code, log-in card, delivery, next step).</summary>
        private static Element Footer()
        {
            // The checkout page's content is a FakeNavigationBar whose body is a ContentView
            // holding a Grid, and the CollectionView is that grid's first child.
            var body = (ContentView)((FakeNavigationBar)((ContentPage)AppHarness.CurrentPage).Content).BodyContent;
            var list = (CollectionView)((Grid)body.Content).Children[0];
            var footer = (Element)list.Footer;
            footer.BindingContext = list.BindingContext; // as the platform's list renderer binds its footer
            return footer;
        }

        [Fact]
        public void Checkout_shows_the_cart_with_its_totals_and_the_pickup_options_of_the_store()
        {
            // The "-88:-" discount matches the product page's "3 for 299" offer on 3456789 at 129
            // each: 3 × 129 = 387, and 387 − 299 = 88.
            var vm = OpenCheckout(("1234567", 1), ("3456789", 3));

            Assert.Equal(new[] { "1234567", "3456789" }, vm.Items.Select(x => x.ArticleId));
            Assert.Equal("1,798:-", vm.TotalPriceText);
            Assert.Equal("-88:-", vm.DiscountPriceText);
            // OpenCheckout signed in, so the log-in card must not be asked for.
            Assert.False(vm.IsNotLoggedIn);
            // Store 121 gives exactly one delivery group, already selected, with a single pickup
            // option.
            var group = vm.Delivery.DeliveryGroups.Single();
            Assert.True(group.IsSelected);
            var option = group.DeliveryOptions.Single();
            Assert.Equal("Helsingborg, Exempelgatan 1", option.Description);

            // Selecting the option is what loads the pickup-person and other-information sections
            // checked below.
            AppHarness.Tap(option.Select);
            Assert.True(option.IsSelected);
            Assert.Same(option, vm.Delivery.SelectedDeliveryOption);
            Assert.True(vm.Delivery.OtherPickupPerson.IsLoaded && vm.Delivery.OtherInformation.IsLoaded);
        }

        [Fact]
        public void Cart_and_checkout_agree_on_a_members_total()
        {
            CartJobTests.SignIn();
            var cart = CartJobTests.OpenCart(121, ("4567890", 2));
            // Signing in happens before the cart opens, so both views price the same lines with
            // the member's prices.
            var vm = Checkout(cart);

            Assert.Equal(("138:-", "138:-"), (cart.SumText, vm.TotalPriceText));
        }

        [Fact]
        public void Changing_the_pickup_store_offers_only_its_options_and_checks_the_lines_against_its_stock()
        {
            // 2345679 has no stock at store 121 (the theory below names its violation as zero
            // stock quantity), so after selecting pickup only the second line carries a violation.
            var vm = OpenCheckout(("5678901", 1), ("2345679", 1));
            var group = vm.Delivery.DeliveryGroups.Single();
            AppHarness.Tap(group.DeliveryOptions.Single().Select);
            Assert.Equal(new[] { 0, 1 }, vm.Items.Select(x => x.Violations.Count));

            // A tap beside the store picker closes it and answers the waiting selector with no store.
            AppHarness.Tap(group.StoreSelector.SelectStore);
            // The picker's view model is taken before the background click removes it from the
            // stack.
            var closed = (SelectStorePopupV2ViewModel)PopupNavigation.Instance.PopupStack.Last().BindingContext;
            PopupNavigation.Instance.PopupStack.Last().SendBackgroundClick();
            // The selector awaits Completion; a background click completes it with false, meaning
            // no store was chosen.
            AppHarness.Until(() => closed.Completion.Task.IsCompleted, 5);
            Assert.Equal(false, closed.Completion.Task.Result);
            Assert.Empty(PopupNavigation.Instance.PopupStack);

            // The tap is repeated until a popup shows, because the picker is opened again right
            // after the first one was dismissed.
            AppHarness.TapUntil(group.StoreSelector.SelectStore, () => PopupNavigation.Instance.PopupStack.Any());
            var popup = (SelectStorePopupV2ViewModel)PopupNavigation.Instance.PopupStack.Last().BindingContext;
            AppHarness.Until(() => popup.Stores.Any(s => s.Id == 118));
            AppHarness.Tap(popup.SelectStore, popup.Stores.Single(s => s.Id == 118));

            // Both conditions are awaited: the store change and the fresh stock check of the lines
            // against store 118.
            AppHarness.Until(() => vm.Delivery.SelectedStore.Id == 118 && vm.Items[0].Violations.Any());
            // Changing the store clears the chosen option, and the offered keys now carry the new
            // store's number, with a drive-in option added.
            Assert.Null(vm.Delivery.SelectedDeliveryOption);
            Assert.Equal(new[] { "BRASAVIA_STORE_118", "BRASAVIA_DRIVE_IN_118" }, vm.Delivery.DeliveryGroups.Single().DeliveryOptions.Select(o => o.Key));
            // Against store 118 the violations flip: the first line now lacks stock and the second
            // no longer does.
            Assert.Equal(new[] { 1, 0 }, vm.Items.Select(x => x.Violations.Count));
        }

        [Fact]
        public void Signed_out_the_log_in_card_of_the_checkout_names_its_buttons_and_opens_sign_in()
        {
            // The store is readied first, then the user is signed out, so the cart opens without
            // an account.
            CartJobTests.Ready(121);
            AppHarness.SignOut();
            Checkout(CartJobTests.OpenCart(121, ("1234567", 1)));

            // Footer() binds the footer the way the list renderer would, so the card's visibility
            // bindings have a context when IsVisible is read.
            var card = ProfileJobTests.All(Footer()).OfType<LoginToEnableControl>().Single();
            Assert.True(card.IsVisible);
            // Ordering by grid column gives the buttons left to right: create account, then log
            // in.
            var buttons = ProfileJobTests.All(card).OfType<CustomButton>().OrderBy(Grid.GetColumn).ToList();
            Assert.Equal(new[] { AppResources.ProfileView_Header_CreateAccount, AppResources.ProfileView_Header_LogIn }, buttons.Select(b => b.Text));
            AppHarness.Tap(buttons[1].Command);
            AppHarness.WaitForPage<SignInView>();
            // Going back from sign-in must land on the checkout page again.
            Shell.Current.GoToAsync("..");
            AppHarness.WaitForPage<CheckoutView>();
        }

        [Fact]
        public void Redeem_code_from_the_checkout_footer_is_valid_only_as_valid_and_changes_nothing_on_close()
        {
            var vm = OpenCheckout(("1234567", 1));
            string total = vm.TotalPriceText;
            // The button is found by its visible text; the Same check ties it to the view model's
            // AddRedeemCode command.
            var button = ProfileJobTests.All(Footer()).OfType<CustomButton>().Single(b => b.Text == AppResources.Checkout_OrDoYouHaveARedeemCode);
            Assert.Same(vm.AddRedeemCode, button.Command);

            AppHarness.Tap(button.Command);
            AppHarness.Until(() => PopupNavigation.Instance.PopupStack.LastOrDefault() is AddRedeemCodePopup);
            var popup = (AddRedeemCodePopupViewModel)PopupNavigation.Instance.PopupStack.Last().BindingContext;
            AppHarness.Until(() => popup.IsLoaded);
            popup.RedeemCode = "SUMMER10";
            // Validation runs as the code is set: both the field state and FormIsValid follow each
            // new value, without any server call.
            Assert.Equal((ValidationState.Invalid, false), (popup.RedeemCodeValidation, popup.FormIsValid));
            popup.RedeemCode = "Valid";
            Assert.Equal((ValidationState.Valid, true), (popup.RedeemCodeValidation, popup.FormIsValid));
            AppHarness.Tap(popup.ValidateRedeemCode);
            // IsValidating is true right after the tap, so validation completes asynchronously and
            // the test waits for it to end.
            Assert.True(popup.IsValidating);
            AppHarness.Until(() => !popup.IsValidating);

            AppHarness.Tap(popup.Close);
            Assert.Empty(PopupNavigation.Instance.PopupStack);
            Assert.IsType<CheckoutView>(AppHarness.CurrentPage);
            // Closing the popup after a valid code must leave the total untouched.
            Assert.Equal(total, vm.TotalPriceText);
        }

        /// <summary>
        /// Case one is a line the server rejects for zero stock with a named pickup person. Case
        /// two is an acceptable line with an empty first name. Both must end in the same alert.
        /// </summary>
        [Theory]
        [InlineData("2345679", "Bo")]
        [InlineData("2345678", "")]
        public void Checkout_stops_on_a_line_the_server_rejects_or_a_pickup_person_without_name(string article, string firstName)
        {
            var vm = OpenCheckout(("1234567", 1), (article, 1));
            // The order count is taken before, to prove that neither case creates an order.
            int orders = AppHarness.Shared.Shop.Orders.Count;
            AppHarness.Tap(vm.Delivery.DeliveryGroups[0].DeliveryOptions[0].Select);
            vm.Delivery.OtherPickupPerson.UseOtherPickupPerson = true;
            vm.Delivery.OtherPickupPerson.OtherPickupPersonFirstName = firstName;
            vm.Delivery.OtherPickupPerson.OtherPickupPersonLastName = "Ek";

            AppHarness.Tap(vm.NextStepCommand);

            // Answer dismisses the shown dialog with OK and returns it, so its message can be
            // checked.
            var alert = AppHarness.Answer(AppResources.Alert_OK);
            Assert.Equal(AppResources.Checkout_DeliveryOptionIsNotAvailable, alert.Message);
            // Only the rejected article gets a zero-stock violation on the second line; the other
            // case leaves that line with none.
            Assert.Equal(article == "2345679" ? AppResources.Checkout_CartErrorHasZeroStockQuantity : null, vm.Items[1].Violations.SingleOrDefault()?.Violation);
            // Validate is false only for the empty first name.
            Assert.Equal(firstName != "", vm.Delivery.OtherPickupPerson.Validate());
            Assert.IsType<CheckoutView>(AppHarness.CurrentPage);
            Assert.Equal(orders, AppHarness.Shared.Shop.Orders.Count);
        }

        [Fact]
        public void Payment_page_shows_the_new_order_and_opens_its_terms_in_the_browser()
        {
            var page = OpenPayment();
            // OpenPayment created this order, so it is the shop's last one.
            var order = AppHarness.Shared.Shop.Orders.Last();

            // Before payment the order is a DRAFT carrying the pickup person and the store
            // delivery type chosen in OpenPayment.
            Assert.Equal(("DRAFT", "Bo Ek", "BRASAVIA_STORE"), (order.Status, order.PickupName, order.DeliveryType));
            Assert.Contains($"<h2>Order {order.Id}</h2>", WebView(page).Html);

            // Clearing the requests lets Single below see only the one made by the tap.
            Recorded.DeviceRequests.Clear();
            // The first href ending in "/terms" is taken from the page's HTML, and its tap is
            // reported as the web view's navigation.
            TapLink(WebView(page), Regex.Match(WebView(page).Html, "href=\"([^\"]+/terms)\"").Groups[1].Value);
            AppHarness.Until(() => Recorded.DeviceRequests.Any());
            AppHarness.Pump();
            // The link goes to the phone as a device request, and the payment page stays current.
            Assert.EndsWith("/checkout/terms", Recorded.DeviceRequests.Single().Target);
            Assert.Same(page, AppHarness.CurrentPage);
        }

        [Fact]
        public void Paying_finalises_the_order_clears_the_cart_shows_the_order_and_asks_for_a_review_on_leaving()
        {
            var page = OpenPayment();
            var order = AppHarness.Shared.Shop.Orders.Last();
            // The review-flow count is read before, because the request is only checked as an
            // increase of one.
            int reviews = ReviewManagerFactory.ReviewFlowsRequested;

            // The pay link is the anchor with id "pay"; tapping it is what finalises the order.
            TapLink(WebView(page), Regex.Match(WebView(page).Html, "id=\"pay\" href=\"([^\"]+)\"").Groups[1].Value);

            var vm = (CheckoutConfirmationViewModel)AppHarness.WaitForPage<CheckoutConfirmationView>().BindingContext;
            // After payment the shop moves the order from DRAFT to NEW, and the confirmation shows
            // its id.
            AppHarness.Until(() => order.Status == "NEW" && vm.ConfirmationSection.OrderId == order.Id);
            // The confirmation shows the signed-in user's e-mail, and the cart badge disappears
            // once the cart is cleared.
            AppHarness.Until(() => vm.ConfirmationSection.Email == "anna@mail.example" && CartJobTests.CartBadge == null);
            Assert.Equal("", CartJobTests.Lines());

            // Leaving the confirmation for the Home tab is what triggers the single review-flow
            // request.
            Shell.Current.GoToAsync("///" + NavigationHelper.HomeTabUrl);
            AppHarness.Until(() => ReviewManagerFactory.ReviewFlowsRequested == reviews + 1);
            AppHarness.Pump();
        }
    }
}
