/*
 * Covers the profile's receipts area for the signed-in test user: the receipts list, a receipt's
 * page and its shared PDF, adding a receipt, linking or creating the account behind
 * StoreboxUserId, and adding or removing payment cards. The helpers build on each other.
 * OnMainTabs chooses market 1 and shows the main tabs. SignedInAsAnna sets the customer's
 * StoreboxUserId in the shop data, signs in and stores that customer in the settings. OpenReceipts
 * goes on to the list, and OpenAddReceipt and OpenCreateStorebox go one page further. Server
 * effects are checked in AppHarness.Shared.Shop and device effects in Recorded.DeviceRequests;
 * tests that change shop data reset it before or after use.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using Brasavia.Mobile.App.Business.Common.Service.Identity;
using Brasavia.Mobile.App.Common.Controls;
using Brasavia.Mobile.App.Common.Controls.Navigation;
using Brasavia.Mobile.App.Common.Service.Localization;
using Brasavia.Mobile.App.Features.Profile;
using Brasavia.Mobile.App.Features.Profile.Controls.PaymentsDetails;
using Brasavia.Mobile.App.Features.Profile.Pages;
using Brasavia.Mobile.App.Features.Profile.Pages.Receipts;
using Brasavia.Mobile.App.Features.Profile.Sections;
using Brasavia.Stub.Packages;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xunit;

namespace Brasavia.Mobile.App.Tests
{
    /// <summary>Receipts, adding a receipt, the Storebox account and payment cards, as anna.</summary>
    public class ReceiptsJobTests
    {
        /// <summary>Market 1 (English) chosen through the settings the app reads, and the main tabs shown.</summary>
        internal static void OnMainTabs()
        {
            AppHarness.EnsureMarketChosen(1, "en");
            // The navigation task is discarded; the wait on Location below does the waiting.
            _ = NavigationHelper.NavigateToAsync(NavigationHelper.MainUrlFullsUrl, false);
            // Location can be null while the shell navigates, hence the comparison with true.
            AppHarness.Until(() => AppHarness.Location?.StartsWith("//" + NavigationHelper.MainShellItemUrl) == true);
            AppHarness.Pump();
        }

        /// <summary>
        /// Anna signed in through the sign-in page's idsrv button (the browser stand-in follows the server's redirects), her
        /// customer linked to the given Storebox user on the server and in the app's stored customer, on the profile tab.
        /// </summary>
        internal static MyBrasaviaSectionViewModel SignedInAsAnna(string storeboxUserId = "sb-1001")
        {
            OnMainTabs();
            var settings = ViewModelLocator.Settings;
            // Set before sign-in, so the customer fetched below carries this id; null leaves the
            // customer without one.
            AppHarness.Shared.Shop.Customers.First(c => c.Username == "anna").StoreboxUserId = storeboxUserId;
            AppHarness.SignIn("anna");
            // The customer is fetched from the server again and stored in the settings, so the
            // app's stored copy holds the id just set.
            settings.SetCustomerAsync(ViewModelLocator.CustomerService.GetBrasaviaCustomerByUsernameAsync().Result).Wait();
            _ = App.AppShell.GoToAsync("//" + NavigationHelper.MainShellItemUrl + "/" + NavigationHelper.ProfileTabUrl + "/" + NavigationHelper.ProfileUrl, false);
            return AppHarness.WaitForPage<ProfileView>().ViewModel.MyBrasavia;
        }

        /// <summary>As the user taps "My receipts" in My Brasavia.</summary>
        private static ReceiptsViewModel OpenReceipts(string storeboxUserId = "sb-1001")
        {
            AppHarness.Tap(SignedInAsAnna(storeboxUserId).NavigateToUrl, NavigationHelper.ReceiptsFullUrl);
            var vm = AppHarness.WaitForPage<ReceiptsView>().ViewModel;
            // The wait needs the PaymentDetailsFooter row as well as IsLoaded, so callers can use
            // PaymentDetails and the card rows at once.
            AppHarness.Until(() => vm.IsLoaded && vm.Items.Any(i => i.RowLineType == ReceiptDummyRowLineType.PaymentDetailsFooter));
            return vm;
        }

        /// <summary>As the user taps the receipts page's "add receipt" button.</summary>
        private static AddReceiptViewModel OpenAddReceipt()
        {
            OpenReceipts();
            // The add button is the toolbar content of the page's FakeNavigationBar; this cast
            // chain depends on that page layout.
            var button = (CustomButton)((FakeNavigationBar)((ContentPage)AppHarness.CurrentPage).Content).ToolbarContent;
            Assert.True(button.IsVisible);
            AppHarness.Tap(button.Command, button.CommandParameter);
            return AppHarness.WaitForPage<AddReceiptView>().ViewModel;
        }

        /// <summary>The Storebox sign-up page, reached from the receipts page's card footer when no Storebox user is linked.</summary>
        private static CreateStoreboxAccountViewModel OpenCreateStorebox()
        {
            // A null id leaves the customer unlinked, so the card footer offers the sign-up page.
            var receipts = OpenReceipts(null);
            Assert.False(receipts.PaymentDetails.StoreBoxIsConnected);
            AppHarness.Tap(receipts.PaymentDetails.NavigateToUrl, NavigationHelper.CreateStoreBoxAccountUrl);
            var vm = AppHarness.WaitForPage<CreateStoreboxAccountView>().ViewModel;
            // The email is prefilled from the customer once the page has loaded.
            AppHarness.Until(() => vm.IsLoaded && vm.Email == "anna@mail.example");
            return vm;
        }

        /// <summary>
        /// Depth-first search of the logical tree that returns the first T, the root itself
        /// included, or null when there is none.
        /// </summary>
        private static T Descendant<T>(Element root) where T : Element =>
            root as T ?? ((IElementController)root).LogicalChildren.Select(Descendant<T>).FirstOrDefault(e => e != null);

        [Fact]
        public void Receipts_list_shows_cards_and_receipts_and_a_receipt_opens_with_its_lines_and_pdf()
        {
            var vm = OpenReceipts();

            Assert.True(vm.IsLoggedIn);
            // Cards come in the order stored, followed by the receipts with R-1002 before R-1001.
            Assert.Equal(new[] { "400000XXXXXX1234", "510000XXXXXX9876" }, vm.Items.OfType<PaymentCardControlViewModel>().Select(c => c.Number));
            Assert.Equal(new[] { "R-1002", "R-1001" }, vm.Items.OfType<ReceiptListItemViewModel>().Select(r => r.ReceiptId));

            // The last receipt row is R-1001, the receipt whose page is opened.
            AppHarness.Tap(vm.SelectListItem, vm.Items.OfType<ReceiptListItemViewModel>().Last());
            var receipt = AppHarness.WaitForPage<ReceiptView>().ViewModel;
            AppHarness.Until(() => receipt.Receipt != null && receipt.Lines.Count > 0);
            Assert.Equal("R-1001", receipt.Receipt.ReceiptNumber);
            Assert.Equal(2, receipt.Lines.Count);

            // The count is taken before the tap so that the wait sees the Share request it adds.
            var shared = Recorded.DeviceRequests.Count;
            AppHarness.Tap(receipt.SavePdf);
            AppHarness.Until(() => Recorded.DeviceRequests.Count > shared);
            var request = Recorded.DeviceRequests.Last();
            Assert.Equal("Share", request.Kind);
            Assert.EndsWith("Brasavia-Receipt-R-1001.pdf", request.Target);
            // The shared target is a file on disk whose text must start with the PDF header.
            Assert.StartsWith("%PDF", File.ReadAllText(request.Target));
        }

        [Fact]
        public void Receipts_list_with_the_old_token_when_it_is_near_expiry_and_the_refresh_is_refused()
        {
            var myBrasavia = SignedInAsAnna();
            var identity = ViewModelLocator.Settings.GetIdentityAsync().Result;
            // The stored identity keeps its tokens but gets a refresh token the server doesn't
            // know and an expiry one minute away. The list must still load with the old access
            // token after the refresh is refused.
            ViewModelLocator.Settings.SetIdentityAsync(new BrasaviaIdentityModel
            {
                Claims = identity.Claims, IdentityToken = identity.IdentityToken, AccessToken = identity.AccessToken,
                RefreshToken = "unknown", AccessTokenExpiration = DateTime.Now.AddMinutes(1)
            }).Wait();
            try
            {
                AppHarness.Tap(myBrasavia.NavigateToUrl, NavigationHelper.ReceiptsFullUrl);
                var vm = AppHarness.WaitForPage<ReceiptsView>().ViewModel;
                AppHarness.Until(() => vm.IsLoaded && vm.Items.OfType<ReceiptListItemViewModel>().Any());
                Assert.Contains("400000XXXXXX1234", vm.Items.OfType<PaymentCardControlViewModel>().Select(c => c.Number));
                Assert.Contains("R-1001", vm.Items.OfType<ReceiptListItemViewModel>().Select(r => r.ReceiptId));
            }
            finally
            {
                // Signing out and in again in finally stores a fresh identity for the tests that
                // follow.
                AppHarness.SignOut();
                AppHarness.SignIn("anna");
            }
        }

        [Fact]
        public void Add_receipt_by_scanned_number_and_sum_links_it_and_the_list_says_so()
        {
            // R-2001 is made ownerless first, so it can be claimed again on every run.
            AppHarness.Shared.Shop.Receipts.First(r => r.ReceiptId == "R-2001").Owner = null;
            var vm = OpenAddReceipt();

            AppHarness.Tap(vm.Scan);
            AppHarness.WaitForPage<Brasavia.Mobile.App.Common.Scan.GenericScanView>();
            // The camera shows an ITF barcode holding R-2001; the scan page then returns to the
            // add page with Barcode set.
            AppHarness.ShowCamera(Android.Gms.Vision.Barcodes.BarcodeFormat.Itf, "R-2001");
            AppHarness.Until(() => AppHarness.CurrentPage is AddReceiptView && vm.Barcode == "R-2001");
            // The sum uses a decimal comma; the refusal cases show that a sum that doesn't match
            // the receipt is refused.
            vm.Sum = "237,00";
            Assert.True(vm.AllowAdd);
            AppHarness.Tap(vm.Add);

            var receipts = AppHarness.WaitForPage<ReceiptsView>().ViewModel;
            AppHarness.Until(() => receipts.Items.OfType<ReceiptListItemViewModel>().Any(r => r.ReceiptId == "R-2001"));
            Assert.Equal(AppResources.ReceiptView_Notification_ReceiptAdded, receipts.ConfirmationMessage);
            // The server now records the signed-in user as the receipt's owner.
            Assert.Equal("anna", AppHarness.Shared.Shop.Receipts.First(r => r.ReceiptId == "R-2001").Owner);
        }

        /// <summary>
        /// An empty number blocks adding, as does "12.5.0", which doesn't parse; "12,50" parses
        /// with a decimal comma.
        /// </summary>
        [Theory]
        [InlineData("", "10", false)]
        [InlineData("R-2001", "12.5.0", false)]
        [InlineData("R-2001", "12,50", true)]
        public void Add_receipt_needs_a_number_and_a_sum_that_parses(string number, string sum, bool allowed)
        {
            var vm = OpenAddReceipt();
            vm.Barcode = number;
            vm.Sum = sum;
            Assert.Equal(allowed, vm.AllowAdd);
        }

        /// <summary>
        /// The three refusals are an unknown receipt, R-1001, which already has an owner, and
        /// R-2001 with a sum that doesn't match. Warnings are given as resource names and read by
        /// reflection, since attribute arguments must be constants.
        /// </summary>
        [Theory]
        [InlineData("R-9999", "10", nameof(AppResources.AddReceiptView_CustomerOrReceiptNotFound))]
        [InlineData("R-1001", "10", nameof(AppResources.AddReceiptView_IsAlreadyClaimed))]
        [InlineData("R-2001", "1", nameof(AppResources.AddReceiptView_NotSamePrice))]
        public void Add_receipt_shows_what_the_server_refuses(string number, string sum, string warningKey)
        {
            // Clearing the owner makes the R-2001 case reach the price check rather than the
            // already-claimed one.
            AppHarness.Shared.Shop.Receipts.First(r => r.ReceiptId == "R-2001").Owner = null;
            var vm = OpenAddReceipt();
            vm.Barcode = number;
            vm.Sum = sum;
            AppHarness.Tap(vm.Add);
            AppHarness.Until(() => !string.IsNullOrEmpty(vm.WarningMessage));
            Assert.Equal(typeof(AppResources).GetProperty(warningKey).GetValue(null), vm.WarningMessage);
            // A refused receipt leaves the user on the add page.
            Assert.IsType<AddReceiptView>(AppHarness.CurrentPage);
        }

        [Fact]
        public void Storebox_account_connects_an_existing_one_with_the_emailed_code_and_goes_on_to_add_a_card()
        {
            var create = OpenCreateStorebox();
            AppHarness.Tap(create.NavigateToUrl, NavigationHelper.ConnectStoreBoxAccountUrl);
            var vm = AppHarness.WaitForPage<ConnectStoreboxAccountView>().ViewModel;
            AppHarness.Until(() => vm.IsLoaded && vm.Email == "anna@mail.example");
            // Both conditions must be accepted before IsValid turns true.
            AppHarness.Tap(vm.AcceptStoreboxConditionsCommand);
            AppHarness.Tap(vm.AcceptStoreboxPersonalConditionsCommand);
            Assert.True(vm.IsValid);
            AppHarness.Tap(vm.GoToNextStepCommand);

            var code = AppHarness.WaitForPage<CreateStoreboxAccountValidationView>().ViewModel;
            Assert.Equal("anna@mail.example", code.Email);
            // "000000" is refused with the wrong-code warning, a blank code makes the form
            // invalid, and "111111" is accepted.
            code.Code = "000000";
            AppHarness.Tap(code.CompleteCommand);
            AppHarness.Until(() => code.WarningMessage == AppResources.CreateStoreboxAccountValidationView_WrongCodeWarningMessage);
            code.Code = " ";
            Assert.False(code.IsValid);
            code.Code = "111111";
            System.Threading.Thread.Sleep(1000); // the button ignores a second tap within a second
            AppHarness.Tap(code.CompleteCommand);

            Assert.True(AppHarness.WaitForPage<AddCardView>().ViewModel.InWizard);
            // The stored customer is now linked to the existing account "sb-1001".
            Assert.Equal("sb-1001", ViewModelLocator.Settings.GetCustomerAsync().Result.StoreboxUserId);
        }

        [Fact]
        public void Storebox_account_is_created_for_a_new_email_and_goes_on_to_add_a_card()
        {
            var vm = OpenCreateStorebox();
            // Six characters of a GUID make the email new on every run, so the account is created
            // rather than found.
            vm.Email = "anna.new" + Guid.NewGuid().ToString("N").Substring(0, 6) + "@mail.example";
            vm.Phone = "+46 70 555 12 34";
            vm.AcceptStoreboxConditions = vm.AcceptStoreboxPersonalConditions = true;
            Assert.True(vm.IsValid);
            AppHarness.Tap(vm.GoToNextStepCommand);

            var addCard = AppHarness.WaitForPage<AddCardView>().ViewModel;
            // The new id is read from the stored customer and must match exactly one account in
            // the shop data with the email typed.
            var id = ViewModelLocator.Settings.GetCustomerAsync().Result.StoreboxUserId;
            Assert.True(addCard.InWizard);
            Assert.Equal(vm.Email, AppHarness.Shared.Shop.StoreboxAccounts.Single(a => a.UserId == id).Email);
        }

        /// <summary>
        /// Each case fails IsValid: a phone of 5 or 15 digits is outside 6 to 14, the email is
        /// malformed or empty, or the personal conditions aren't accepted. The last case has no
        /// field error, so its message is empty.
        /// </summary>
        [Theory]
        [InlineData("12345", "anna@mail.example", true, nameof(AppResources.Validation_NoPhone))]
        [InlineData("123456789012345", "anna@mail.example", true, nameof(AppResources.Validation_NoPhone))]
        [InlineData("0701234567", "anna.mail.example", true, nameof(AppResources.Validation_InvalidEmail))]
        [InlineData("0701234567", "", true, nameof(AppResources.Validation_NoEmail))]
        [InlineData("0701234567", "anna@mail.example", false, null)]
        public void Storebox_account_needs_a_phone_of_6_to_14_digits_a_valid_email_and_both_conditions(string phone, string email, bool accepted, string errorKey)
        {
            var vm = OpenCreateStorebox();
            vm.Phone = phone;
            vm.Email = email;
            vm.AcceptStoreboxConditions = true;
            vm.AcceptStoreboxPersonalConditions = accepted;
            Assert.False(vm.IsValid);
            Assert.Equal(errorKey == null ? "" : typeof(AppResources).GetProperty(errorKey).GetValue(null), vm.ErrorMessage);
        }

        [Fact]
        public void Payment_card_is_added_through_the_storebox_frame_and_shows_in_the_list()
        {
            var receipts = OpenReceipts();
            AppHarness.Tap(receipts.PaymentDetails.NavigateToUrl, NavigationHelper.AddCardUrl);
            var page = AppHarness.WaitForPage<AddCardView>();
            AppHarness.Until(() => !string.IsNullOrEmpty(page.ViewModel.Url));
            Assert.False(page.ViewModel.InWizard);

            // The user types the card number in the frame and saves; the frame sends the app's callback address.
            using var http = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false });
            Assert.Contains("cardNumber", http.GetStringAsync(page.ViewModel.Url).Result);
            var callback = http.GetAsync(page.ViewModel.Url + "/save?cardNumber=4111111111111111").Result.Headers.Location.ToString();
            var webView = Descendant<WebView>(page);
            // The callback is sent to the page's WebView as a navigation the frame would start;
            // the app must cancel it and handle the card itself.
            var navigating = new WebNavigatingEventArgs(WebNavigationEvent.NewPage, new UrlWebViewSource { Url = callback }, callback);
            ((IWebViewController)webView).SendNavigating(navigating);
            Assert.True(navigating.Cancel);

            // The wait allows 30 for the card to be saved, the list to reload and the page to
            // return to the receipts list.
            AppHarness.Until(() => AppHarness.CurrentPage is ReceiptsView && receipts.Items.OfType<PaymentCardControlViewModel>().Count() == 3, 30);
            Assert.Equal(AppResources.ReceiptView_Notification_CardAdded, receipts.ConfirmationMessage);
            Assert.Contains("411111XXXXXX1111", receipts.Items.OfType<PaymentCardControlViewModel>().Select(c => c.Number));
            // The added card is removed from the account, so the list holds two cards again on the
            // next run.
            AppHarness.Shared.Shop.Account("sb-1001").Cards.RemoveAll(c => c.Masked == "411111XXXXXX1111");
        }

        [Fact]
        public void Payment_card_is_removed_only_after_the_user_confirms()
        {
            var account = AppHarness.Shared.Shop.Account("sb-1001");
            // The extra card is added to the shop data before the list loads, so it is listed with
            // the others.
            account.Cards.Add(new Brasavia.Stub.Server.CardData { CardId = "card-x", Masked = "374245XXXXX1001" });
            var vm = OpenReceipts();
            var card = vm.Items.OfType<PaymentCardControlViewModel>().Single(c => c.CardId == "card-x");
            Assert.Equal("AMERICAN EXPRESS", card.Title);
            AppHarness.Tap(vm.RemoveCard, card);
            // The sheet asks the deletion question and offers only Remove as a row; cancelling is
            // its separate choice.
            var sheet = AppHarness.Sheet();
            Assert.Equal(AppResources.PaymentCard_DeletionQuestion, sheet.Title);
            Assert.Equal(new[] { AppResources.Common_Remove }, sheet.Rows);
            // Cancelling leaves the card in the list.
            AppHarness.AnswerSheet(AppResources.Alert_Cancel);
            Assert.Contains(card, vm.Items);
            System.Threading.Thread.Sleep(1000); // the button ignores a second tap within a second
            AppHarness.Tap(vm.RemoveCard, card);
            AppHarness.AnswerSheet(AppResources.Common_Remove);
            AppHarness.Until(() => !vm.Items.Contains(card));
            // Confirming removes the card from the server account as well as from the list.
            Assert.DoesNotContain(account.Cards, c => c.CardId == "card-x");
        }
    }
}
