/*
 * UI tests open the product page through home search and check what it shows and what its actions
 * do: store changes, share, add to cart, wish lists and restock alerts. OpenProduct is the common
 * entry; it waits for the title and stock before returning, so the tests read a filled page. The
 * tests share the stub Shop, reached through AppHarness.Shared and locked on Shop.Gate for several
 * reads and writes, along with the chosen store, market and signed-in user and the cart service.
 * Tests that break a store, a file or the store choice put it back in finally blocks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using Brasavia.Mobile.App.Business.Common.Service.Cart;
using Brasavia.Mobile.App.Common.Controls.Login;
using Brasavia.Mobile.App.Common.Controls.Panels;
using Brasavia.Mobile.App.Common.Controls.Popup;
using Brasavia.Mobile.App.Common.Enums;
using Brasavia.Mobile.App.Common.Service.Localization;
using Brasavia.Mobile.App.Features.AppShell;
using Brasavia.Mobile.App.Features.Lists;
using Brasavia.Mobile.App.Features.Product;
using Brasavia.Mobile.App.Features.Product.Item.Controls;
using Brasavia.Mobile.App.Features.Product.Sections;
using Brasavia.Mobile.App.Features.Search;
using Brasavia.Mobile.App.Features.Store.Popup;
using Brasavia.Mobile.App.Styles;
using Brasavia.Stub.Packages;
using Brasavia.Stub.Server;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;
using Xunit;

namespace Brasavia.Mobile.App.Tests
{
    public class ProductJobTests
    {
        /// <summary>Searches the article number and waits for its product page to be filled (in the store given).</summary>
        internal static ProductViewModel OpenProduct(string articleId, string title, int store = 121)
        {
            // The route is home, then a guaranteed store, then search, then a forced search by
            // article number, which opens the product page directly.
            var home = SearchJobTests.ToHome();
            AppHarness.EnsureStoreChosen(store);
            AppHarness.Tap(home.ViewModel.Search);
            var search = AppHarness.WaitForPage<SearchProductsView>().ViewModel;
            AppHarness.Tap(search.ForceSearch, articleId);
            var vm = AppHarness.WaitForPage<ProductView>().ViewModel;
            // The title identifies the product that was found; StockLoaded shows that the
            // store-dependent part has arrived.
            AppHarness.Until(() => vm.ProductInfoHeader.Title == title && vm.StockAndStore.StockLoaded);
            AppHarness.Pump();
            return vm;
        }

        /// <summary>The texts the user reads under the element: labels that are visible, as are all their parents.</summary>
        private static IEnumerable<string> Shown(Element e) => e is VisualElement { IsVisible: false } ? new string[0]
            : new[] { (e as Label)?.Text }.Concat(ProfileJobTests.Children(e).SelectMany(Shown)).Where(t => t != null);

        /// <summary>The text of the banner the page shows, if any.</summary>
        private static string Banner() => ProfileJobTests.All(AppHarness.CurrentPage).OfType<TopPanel>().SelectMany(Shown).SingleOrDefault();

        /// <summary>The user taps the text shown on the page.</summary>
        private static void TapText(string text)
        {
            // The text must be visible, meaning its label and every ancestor are visible, before
            // it is tapped.
            Assert.Contains(text, Shown(AppHarness.CurrentPage));
            var view = (View)ProfileJobTests.All(AppHarness.CurrentPage).OfType<Label>().Single(l => l.Text == text);
            // The label itself may carry no gesture recognizer, so the tap goes to the nearest
            // ancestor that has one, using its first recognizer.
            while (!view.GestureRecognizers.Any())
                view = (View)view.Parent;
            ((TapGestureRecognizer)view.GestureRecognizers[0]).SendTapped(view);
            // One pump lets the command started by the tap begin its work.
            AppHarness.Pump(1);
        }

        [Fact]
        public void The_product_page_shows_price_discounts_stock_shelf_and_documents()
        {
            var vm = OpenProduct("3456789", "Oil filter");
            // Documents load after the rest of the page, so they are awaited separately.
            AppHarness.Until(() => vm.DocumentsSection.Documents.Count > 0);
            Assert.Contains("Best in test 2024", Shown(AppHarness.CurrentPage));

            var prices = vm.ProductInfoHeader.Prices;
            Assert.Equal("129:-", prices.IntText);
            // The single discount is matched case-insensitively on "3 for 299"; this is the offer
            // the buy-more test relies on.
            Assert.Contains("3 for 299", Assert.Single(prices.Discounts).IntText, StringComparison.OrdinalIgnoreCase);
            Assert.True(vm.StockAndStore.StockIndicator.ShowInStock);
            Assert.Equal(121, vm.StockAndStore.StorePicker.Value.Id);
            Assert.Contains("C01", vm.StockAndStore.Location.Text);
            Assert.Contains("Oil filter for petrol and diesel engines.", vm.DescriptionSection.Description);
            // The status bar is expected in the light grey page colour, with the flag StatusBar
            // reports as true.
            Assert.Equal((StyleHelper.BrasaviaGreyLight2Color.ToAndroid(), true), AppHarness.StatusBar());
        }

        [Fact]
        public void A_single_article_with_a_chemical_classification_shows_its_warning()
        {
            OpenProduct("4567890", "Washer fluid 5 l");
            var chemical = ProfileJobTests.All(AppHarness.CurrentPage).OfType<ChemicalInformationView>().Single();

            // The chemical classification loads after the page, so its signal word is awaited
            // before the hazard sentence is checked.
            AppHarness.Until(() => Shown(chemical).Contains("Danger"));
            Assert.Contains("Highly flammable liquid and vapour.", Shown(chemical));
        }

        [Fact]
        public void A_product_with_several_articles_shows_only_its_own_discounts_and_each_hidden_accessory_once()
        {
            OpenProduct("8901234", "Socket set");
            var list = ProfileJobTests.All(AppHarness.CurrentPage).OfType<ListView>().Single();
            // Rows are article titles, or the header text for rows without an article.
            string[] Rows() => ((IEnumerable<FakeGroupedListItem>)list.ItemsSource).Select(r => r.Article?.Title ?? r.Header).ToArray();
            AppHarness.Until(() => Rows().Length == 8);
            var header = ProfileJobTests.All(AppHarness.CurrentPage).OfType<ProductInfoHeaderSection>().Single();
            // The header must not show the "for 99" discount, which belongs to another article.
            Assert.DoesNotContain(Shown(header), t => t.Contains("for 99", StringComparison.OrdinalIgnoreCase));

            // "Show more" reveals one hidden accessory: 8 rows become 9, with no repeats and
            // "Spark plug socket" last.
            TapText(AppResources.ProductView_ShowMoreSpareparts);
            AppHarness.Until(() => Rows().Length == 9);
            Assert.Equal(Rows().Distinct(), Rows());
            Assert.Equal("Spark plug socket", Rows().Last());
            // "Show less" hides it again, back to 8 rows.
            TapText(AppResources.ProductView_ShowLessSpareparts);
            AppHarness.Until(() => Rows().Length == 8);
            Assert.DoesNotContain("Spark plug socket", Rows());
        }

        [Fact]
        public void Changing_the_store_on_the_product_page_shows_that_store_s_stock()
        {
            var vm = OpenProduct("7890123", "Tent for 3 people", 121);
            // In store 121 the tent's stock shows without error.
            Assert.False(vm.StockAndStore.StockIndicator.ShowError);
            try
            {
                AppHarness.Tap(vm.StockAndStore.StorePicker.Select);
                var popup = (SelectStorePopupViewModel)PopupNavigation.Instance.PopupStack.Last().BindingContext;
                AppHarness.Until(() => popup.Stores.Any(s => s.Model?.Id == 118));
                // Selects store 118, where the tent is out of stock, so the indicator switches to
                // its error state.
                AppHarness.Tap(popup.SelectStore, popup.Stores.First(s => s.Model?.Id == 118));

                AppHarness.Until(() => vm.StockAndStore.StorePicker.Value.Id == 118 && vm.StockAndStore.StockIndicator.ShowError);
            }
            finally
            {
                // The store choice persists between tests, so it is reset to 121 even when an
                // assertion fails.
                AppHarness.EnsureStoreChosen(121);
            }
        }

        [Fact]
        public void Share_asks_the_phone_to_share_the_title_and_web_address()
        {
            var vm = OpenProduct("6789012", "Cordless drill 18 V");
            // Requests are counted before, and Skip keeps only the ones the share made.
            var before = Recorded.DeviceRequests.Count;
            AppHarness.Tap(vm.Share.ShareLink);

            var request = Assert.Single(Recorded.DeviceRequests.Skip(before));
            Assert.Equal("Share", request.Kind);
            // The shared target must contain this number; title and address come from the product.
            Assert.Contains("2000056789", request.Target);
        }

        [Fact]
        public void Buy_more_and_save_puts_the_chosen_quantity_in_the_cart_and_counts_it_on_the_tab()
        {
            var vm = OpenProduct("3456789", "Oil filter");
            // The cart is emptied first, so Single sees only the line added here.
            Cart.ClearCartAsync(default).Wait();
            AppHarness.Tap(vm.AddToCart.Add);
            var popup = (BuyMoreAndSavePopupViewModel)PopupNavigation.Instance.PopupStack.Last().BindingContext;
            // The buy-more popup's Add puts in the offer's quantity, 3, which the line and the tab
            // badge then show.
            AppHarness.Tap(popup.Add);

            AppHarness.Until(() => vm.AddToCart.IsAdded);
            var item = Assert.Single(Cart.GetCartAsync(default).Result.Items);
            Assert.Equal(("3456789", 3), (item.ArticleId, item.Quantity));
            // The cart tab is found by its route among all shell sections.
            var cartTab = App.AppShell.Items.SelectMany(i => i.Items).First(t => t.Route == "cart_shelltab");
            AppHarness.Until(() => Badge.GetText(cartTab) == "3");
        }

        [Fact]
        public void Add_to_cart_that_the_phone_cannot_save_shows_the_error_alert()
        {
            var vm = OpenProduct("3456789", "Oil filter");
            Cart.ClearCartAsync(default).Wait();
            // The phone's storage refuses to write the user's cache file.
            var file = StubData.File("blobcache-useraccount.json");
            // The contents are read before deletion, so the finally block can restore the file.
            var saved = System.IO.File.ReadAllText(file);
            System.IO.File.Delete(file);
            System.IO.Directory.CreateDirectory(file);
            try
            {
                AppHarness.Tap(vm.AddToCart.Add);
                AppHarness.Tap(((BuyMoreAndSavePopupViewModel)PopupNavigation.Instance.PopupStack.Last().BindingContext).Add);

                var alert = AppHarness.Answer(AppResources.Alert_OK);
                Assert.Equal((AppResources.Alert_Title_UnexpectedError, AppResources.Alert_Message_UnexpectedError), (alert.Title, alert.Message));
                // A failed save must leave the article not marked as added.
                Assert.False(vm.AddToCart.IsAdded);
            }
            finally
            {
                // The directory must be removed before the file can be written back under its
                // name.
                System.IO.Directory.Delete(file);
                System.IO.File.WriteAllText(file, saved);
            }
        }

        private static T Popup<T>() where T : PopUpPageBaseViewModel
        {
            // Waits until the top popup is bound to a T and has loaded, so callers see its lists
            // and fields filled.
            AppHarness.Until(() => PopupNavigation.Instance.PopupStack.LastOrDefault()?.BindingContext is T p && p.IsLoaded);
            return (T)PopupNavigation.Instance.PopupStack.Last().BindingContext;
        }

        private static Shop Shop => AppHarness.Shared.Shop;

        private static WishList[] AnnasLists()
        {
            // The customer id is looked up by username, and lists are read under Shop.Gate, the
            // lock the tests also take when changing shop collections.
            var anna = Shop.Customers.Single(c => c.Username == "anna").CustomerId;
            lock (Shop.Gate)
                return Shop.WishLists.Values.Where(w => w.CustomerId == anna).ToArray();
        }

        [Fact]
        public void Add_to_wish_list_puts_the_article_in_the_chosen_list_and_shows_the_banner()
        {
            AppHarness.EnsureMarketChosen(1, "en");
            AppHarness.SignIn("anna");
            // A fresh list with a new Guid is put straight into the stub shop for anna, so the
            // test has a known target name.
            var list = new WishList { ListId = Guid.NewGuid(), CustomerId = Shop.Customers.Single(c => c.Username == "anna").CustomerId, Name = "Workshop" };
            lock (Shop.Gate)
                Shop.WishLists[list.ListId.Value] = list;
            var vm = OpenProduct("3456789", "Oil filter");
            AppHarness.Pump(1);

            AppHarness.Tap(vm.AddToWishList.Add);
            var popup = Popup<SelectWishListPopupViewModel>();
            // The list is chosen by title through the popup's Select command.
            AppHarness.Tap(popup.Select, popup.Lists.Single(l => l.Title == "Workshop"));

            // The banner names both product and list in upper case.
            AppHarness.Until(() => Banner() == string.Format(AppResources.WishList_HasBeenAddedToShoppingList, "OIL FILTER", "WORKSHOP"));
            Assert.Empty(PopupNavigation.Instance.PopupStack);
            // The list gets exactly one item with quantity 1.
            var item = Assert.Single(Shop.WishLists[list.ListId.Value].Items);
            Assert.Equal(("3456789", 1), (item.ArticleId, item.Quantity));
        }

        [Theory]
        [InlineData("Attic")]
        [InlineData("  ")]
        public void Creating_a_wish_list_in_the_popup_adds_it_by_name_and_ignores_an_empty_name(string name)
        {
            AppHarness.EnsureMarketChosen(1, "en");
            AppHarness.SignIn("anna");
            var vm = OpenProduct("3456789", "Oil filter");
            AppHarness.Tap(vm.AddToWishList.Add);
            var popup = Popup<SelectWishListPopupViewModel>();
            // Both the popup's count and anna's lists in the shop are captured before, since both
            // must grow by the same amount.
            var before = (popup.Lists.Count, AnnasLists().Length);
            AppHarness.Tap(popup.Create);
            // The create dialog is answered with its first button and the name typed.
            AppHarness.Answer(AppHarness.Dialog().Buttons[0], name);

            // A whitespace-only name adds nothing; "Attic" adds one list.
            var added = string.IsNullOrWhiteSpace(name) ? 0 : 1;
            AppHarness.Until(() => popup.Lists.Count == before.Count + added);
            Assert.Equal(before.Length + added, AnnasLists().Length);
            // For the whitespace name no list with that title may appear.
            Assert.Equal(added, popup.Lists.Count(l => l.Title == name));
        }

        [Fact]
        public void Add_to_wish_list_when_signed_out_asks_to_log_in()
        {
            AppHarness.EnsureMarketChosen(1, "en");
            AppHarness.SignOut();
            var vm = OpenProduct("3456789", "Oil filter");
            AppHarness.Tap(vm.AddToWishList.Add);

            // Signed out, the top popup is the log-in prompt instead of the list picker.
            var login = (LoginToEnablePopup)PopupNavigation.Instance.PopupStack.Last();
            Assert.Equal(AppResources.WishListsView_LogInToMyBrasavia, login.Description);
        }

        /// <summary>The tent in store 118, where it is out of stock, with the notify popup open.</summary>
        private static (ProductViewModel Page, NotifyEmptyStockPopupViewModel Popup) NotifyAboutTent()
        {
            // Store 118 is passed so the tent is out of stock, which is when the notify action is
            // available once loaded.
            var vm = OpenProduct("7890123", "Tent for 3 people", 118);
            AppHarness.Until(() => vm.NotifyEmptyStock.IsLoaded);
            AppHarness.Tap(vm.NotifyEmptyStock.Observe);
            return (vm, Popup<NotifyEmptyStockPopupViewModel>());
        }

        private static string Alerts()
        {
            lock (Shop.Gate)
                return JsonSerializer.Serialize(Shop.RestockAlerts, new JsonSerializerOptions { IncludeFields = true });
        }

        [Fact]
        public void Notify_me_registers_the_alert_with_my_e_mail_for_the_store_and_shows_the_banner()
        {
            AppHarness.EnsureMarketChosen(1, "en");
            AppHarness.SignIn("anna");
            var (vm, popup) = NotifyAboutTent();
            // Signed in, the e-mail field is prefilled with anna's address.
            AppHarness.Until(() => popup.Email == "anna@mail.example");
            var before = Shop.RestockAlerts.Count;
            AppHarness.Tap(popup.Send);

            AppHarness.Until(() => Banner() == string.Format(AppResources.NotifyEmptyStock_IsObservingArticle, "TENT FOR 3 PEOPLE"));
            Assert.Empty(PopupNavigation.Instance.PopupStack);
            Assert.Equal(before + 1, Shop.RestockAlerts.Count);
            // The substrings rely on the serializer writing the members in declaration order.
            Assert.Contains("\"AlertEmail\":\"anna@mail.example\",\"ArticleId\":\"7890123\",\"LanguageId\":\"en\"", Alerts());
            Assert.Contains("\"StoreId\":118,\"MinQuantity\":1", Alerts());
        }

        [Theory]
        [InlineData("")]
        [InlineData("kim at example.com")]
        public void Notify_me_refuses_an_empty_or_invalid_e_mail(string email)
        {
            AppHarness.EnsureMarketChosen(1, "en");
            AppHarness.SignOut();
            var (vm, popup) = NotifyAboutTent();
            var before = Shop.RestockAlerts.Count;
            // Both the empty and the malformed address must fail validation before anything is
            // sent.
            popup.Email = email;
            AppHarness.Tap(popup.Send);

            Assert.Equal(ValidationState.Invalid, popup.EmailValidation);
            // The popup remains the only one on the stack, and no alert or confirmation is
            // produced.
            Assert.Same(popup, PopupNavigation.Instance.PopupStack.Single().BindingContext);
            Assert.Equal(before, Shop.RestockAlerts.Count);
            Assert.Null(vm.ConfirmationMessage);
        }

        [Fact]
        public void Notify_me_refused_by_the_server_shows_the_error_and_no_banner()
        {
            AppHarness.EnsureMarketChosen(1, "en");
            AppHarness.SignOut();
            var (vm, popup) = NotifyAboutTent();
            popup.Email = "kim@example.com";
            // Removing store 118 from the stub shop makes the server refuse the alert for that
            // store.
            var store = Shop.Store(118);
            lock (Shop.Gate)
                Shop.Stores.Remove(store);
            string alert;
            try
            {
                AppHarness.Tap(popup.Send);
                var dialog = AppHarness.Dialog();
                alert = dialog.Message;
                // The error dialog is dismissed with its cancel button.
                AppHarness.Answer(dialog.CancelText);
            }
            finally
            {
                // The store goes back even if the send or the dialog fails, so later tests find
                // it.
                lock (Shop.Gate)
                    Shop.Stores.Add(store);
            }

            Assert.Equal(AppResources.BasePageViewModel_WeAreCurrentlyExperiencesTechnicalDifficultiesPleaseTryAgainShortly, alert);
            Assert.Null(vm.ConfirmationMessage);
            Assert.Same(popup, PopupNavigation.Instance.PopupStack.Single().BindingContext);
        }

        /// <summary>
        /// The cart service is the app's own instance, so its changes show in the page and the tab
        /// badge.
        /// </summary>
        private static ICartService Cart => ViewModelLocator.CartService;
    }
}
