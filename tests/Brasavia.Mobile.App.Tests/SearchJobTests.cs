/*
 * Drives the search page end to end through the shared AppHarness. Each test sets market 1,
 * English and store 121, reaches the home tab and opens search or scan from there. It then
 * executes view-model commands, sets the search bar text or raises list and gesture events by
 * hand, and asserts on the view model's lists, visibility flags and result text. The helpers build
 * on one another: ToHome settles market, store and navigation, OpenSearchPage taps the home search
 * command and waits for the page, and Titles, List and ButtonOf read back what the page shows. The
 * test that changes the store puts store 121 back in a finally block.
 */
using System.Collections;
using System.Linq;
using System.Threading;
using Android.App;
using Android.Content;
using Android.Views.InputMethods;
using Brasavia.Mobile.App.Common.Controls;
using Brasavia.Mobile.App.Common.Controls.Search;
using Brasavia.Mobile.App.Common.Service.Settings;
using Brasavia.Mobile.App.Features.Car.Find;
using Brasavia.Mobile.App.Features.Find;
using Brasavia.Mobile.App.Features.Home;
using Brasavia.Mobile.App.Features.Product;
using Brasavia.Mobile.App.Features.Product.Item;
using Brasavia.Mobile.App.Features.Search;
using Brasavia.Mobile.App.Features.Search.Categories;
using Brasavia.Mobile.App.Features.Search.ListHeader.Filter;
using Brasavia.Mobile.App.Features.Search.ListHeader.Popup;
using Brasavia.Mobile.App.Features.Search.Scan;
using Brasavia.Mobile.App.Features.Store.Popup;
using Brasavia.Mobile.App.Common.Scan;
using Android.Gms.Vision;
using Android.Gms.Vision.Barcodes;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xunit;

namespace Brasavia.Mobile.App.Tests
{
    public class SearchJobTests
    {
        /// <summary>Market 1 in English with store 121 chosen, on the home tab.</summary>
        internal static HomeView ToHome()
        {
            AppHarness.EnsureMarketChosen(1, "en");
            AppHarness.EnsureStoreChosen(121);
            // Coming from another tab, the route switches to the home tab but keeps its pushed pages: pop them as well.
            Device.BeginInvokeOnMainThread(async () =>
            {
                await Shell.Current.GoToAsync("//main_shellitem/home_shelltab/home");
                // PopToRootAsync acts on the tab that GoToAsync has just made current, so it has
                // to run after the await and inside the same main-thread callback.
                await Shell.Current.CurrentItem.CurrentItem.Navigation.PopToRootAsync(false);
            });
            // The callback runs later on the main thread, so the page is read only once it is a
            // HomeView, with one more Pump before returning it.
            AppHarness.Until(() => AppHarness.CurrentPage is HomeView);
            AppHarness.Pump();
            return (HomeView)AppHarness.CurrentPage;
        }

        /// <summary>
        /// Gives tests that never touch the page's controls just its view model.
        /// </summary>
        internal static SearchProductsViewModel OpenSearch() => OpenSearchPage().ViewModel;

        private static SearchProductsView OpenSearchPage()
        {
            // Each search starts from a freshly settled home tab, so pages pushed by earlier tests
            // cannot be the page that WaitForPage finds.
            AppHarness.Tap(ToHome().ViewModel.Search);
            return AppHarness.WaitForPage<SearchProductsView>();
        }

        /// <summary>
        /// Only product rows are kept: category hits and other item types in Items are skipped, so
        /// the compared arrays hold product titles in list order.
        /// </summary>
        private static string[] Titles(SearchProductsViewModel vm) => vm.Items.OfType<ProductItemViewModel>().Select(p => p.Title).ToArray();

        /// <summary>
        /// Looks a list up by its XAML name; the tests use SearchCollectionViewInstance for results
        /// and TypeaheadCollectionViewInstance for suggestions.
        /// </summary>
        private static CollectionView List(Page page, string name) => page.FindByName<CollectionView>(name);

        /// <summary>The button of the page (or of the view) whose Command is bound to the command.</summary>
        private static CustomButton ButtonOf(Element view, object command) =>
            ProfileJobTests.All(view).OfType<CustomButton>().Single(b => b.Command == command);

        /// <summary>As the list's renderer does while the user scrolls to its last row.</summary>
        private static void ScrollToEnd(CollectionView list)
        {
            // The last visible index comes from the bound ItemsSource's count, so 20 loaded rows
            // report index 19.
            list.SendScrolled(new ItemsViewScrolledEventArgs { VerticalDelta = 61, LastVisibleItemIndex = ((IList)list.ItemsSource).Count - 1 });
            // Xamarin.Forms treats a negative RemainingItemsThreshold as switched off, so the
            // threshold event is raised only when the list has asked for it.
            if (list.RemainingItemsThreshold >= 0)
                list.SendRemainingItemsThresholdReached();
        }

        [Fact]
        public void Typing_gives_suggestions_then_the_full_list_and_a_recent_search()
        {
            var vm = OpenSearch();

            // Executing the command runs the same search as typing "bra", and both the suggestion
            // list and the short product list become visible.
            vm.SearchCommand.Execute("bra");
            AppHarness.Until(() => vm.ShowListIsVisible);
            Assert.True(vm.TypeAheadIsVisible);
            Assert.Contains("brake", vm.Suggestions.Select(s => s.Text));
            Assert.Equal(new[] { "Front brake pads", "Front brake discs, 2-pack" }, Titles(vm));

            // ShowFullList replaces the two-row short list with the full result, whose header
            // counts three products.
            AppHarness.Tap(vm.ShowFullList);
            Assert.True(vm.FullListIsVisible);
            Assert.Equal("3 Products", vm.ResultInfoText, ignoreCase: true);

            // An empty query empties the results and brings back recent searches, where the
            // earlier "bra" query must now show up.
            vm.SearchCommand.Execute("");
            AppHarness.Until(() => vm.RecentSearchesViewIsVisible && vm.RecentSearches.Items.Any(r => r.Text == "bra"));
            Assert.Empty(vm.Items);

            // Going through ButtonOf first checks that exactly one button on the page is bound to
            // the clear command, then runs that command.
            AppHarness.Tap(ButtonOf(AppHarness.CurrentPage, vm.RecentSearches.Clear).Command);
            AppHarness.Until(() => vm.RecentSearches.Items.Count == 0);
        }

        [Fact]
        public void A_query_under_three_characters_is_not_sent_and_clears_the_list()
        {
            var vm = OpenSearch();
            // A valid three-letter query fills the list first, so that the later emptying can be
            // seen.
            vm.SearchCommand.Execute("oil");
            AppHarness.Until(() => vm.Items.Count > 0);

            // With two characters the list and total drop to zero while the type-ahead area stays
            // shown.
            vm.SearchCommand.Execute("oi");
            // Only one Pump and no Until: the list must already be empty without waiting on any
            // request.
            AppHarness.Pump();
            Assert.Empty(vm.Items);
            Assert.Equal(0, vm.TotalCount);
            Assert.True(vm.TypeAheadIsVisible);
        }

        [Fact]
        public void The_list_header_filters_in_stock_sorts_and_changes_the_store()
        {
            var page = OpenSearchPage();
            var vm = page.ViewModel;
            // ForceSearch goes straight to the full list, which holds 28 screws for store 121.
            AppHarness.Tap(vm.ForceSearch, "screw");
            AppHarness.Until(() => vm.FullListIsVisible && vm.ResultInfoText == "28 Products");
            // The filter and store pickers sit in the list's header view rather than in the page,
            // so they are searched for there.
            var header = (View)List(page, "SearchCollectionViewInstance").Header;

            AppHarness.Tap(ButtonOf(ProfileJobTests.All(header).OfType<SearchFilterControl>().Single(), vm.Header.FilterPicker.Select).Command);
            // The filter popup is the topmost one on the stack, and its binding context holds the
            // sort settings.
            var popup = (SearchPopupViewModel)PopupNavigation.Instance.PopupStack.Last().BindingContext;
            // In-stock is set before the sort is picked, so the single result after the popup
            // closes has both the filter and the descending price order.
            popup.SortBy.InStock = true;
            AppHarness.Tap(popup.SortBy.Select, popup.SortBy.Items.First(s => s.Id == "SORT_PRICE_DESC"));
            PopupNavigation.Instance.PopAsync();
            // Every fourth screw has none in store 121.
            AppHarness.Until(() => vm.ResultInfoText == "21 Products");
            Assert.Equal(new[] { "Wood screw 4.0x70 mm", "Wood screw 4.0x60 mm", "Wood screw 4.0x50 mm", "Wood screw 4.0x35 mm" }, Titles(vm).Take(4));

            // The store choice carries over into later tests, so store 121 is put back in finally
            // even when an assertion fails here.
            try
            {
                AppHarness.Tap(ButtonOf(ProfileJobTests.All(header).OfType<SelectStorePicker>().Single(), vm.Header.StorePicker.Select).Command);
                var stores = (SelectStorePopupViewModel)PopupNavigation.Instance.PopupStack.Last().BindingContext;
                // The store list loads asynchronously; rows whose Model is still null are skipped
                // while waiting for store 146.
                AppHarness.Until(() => stores.Stores.Any(s => s.Model?.Id == 146));
                AppHarness.Tap(stores.SelectStore, stores.Stores.First(s => s.Model?.Id == 146));
                // Every product row must now refer to store 146 and show no in-stock indicator
                // there.
                AppHarness.Until(() => vm.Items.OfType<ProductItemViewModel>().All(p => p.StockAndStore.CurrentStoreId == 146 && !p.StockAndStore.StockIndicator.ShowInStock));
            }
            finally
            {
                AppHarness.EnsureStoreChosen(121);
            }
        }

        [Fact]
        public void A_category_hit_opens_the_category_s_product_list()
        {
            var page = OpenSearchPage();
            AppHarness.Tap(page.ViewModel.ForceSearch, "brake");
            // The brake query yields a category hit beside the products, and Single below requires
            // exactly one.
            AppHarness.Until(() => page.ViewModel.Items.OfType<CategorySearchResultViewModel>().Any());

            // The row as the list builds it for the hit, tapped.
            var list = List(page, "SearchCollectionViewInstance");
            var hit = page.ViewModel.Items.OfType<CategorySearchResultViewModel>().Single();
            // The row is built through the list's DataTemplateSelector, so the template and tap
            // gesture used for a category hit are the ones exercised.
            var row = (View)((DataTemplateSelector)list.ItemTemplate).SelectTemplate(hit, list).CreateContent();
            // CreateContent gives the new row no binding context, so the hit is set on it before
            // the tap.
            row.BindingContext = hit;
            ((TapGestureRecognizer)row.GestureRecognizers.Single()).SendTapped(row);

            // The hit leads to category 20, titled Brakes, with two products.
            var products = (ProductListViewModel)AppHarness.WaitForPage<ProductListView>().BindingContext;
            AppHarness.Until(() => products.CategoryId == "20" && products.Title == "Brakes" && products.Items.Count == 2);
        }

        [Fact]
        public void Scrolling_typed_results_hides_the_keyboard_and_the_full_list_scrolls_to_all_27_hits()
        {
            var page = OpenSearchPage();
            var vm = page.ViewModel;
            var bar = page.FindByName<CustomSearchBarControl>("SearchControl");
            // The keyboard state is read and set through the top activity's input method service.
            var keyboard = (InputMethodManager)ActivityManager.Top.GetSystemService(Context.InputMethodService);
            // The user taps into the field: as on the device, its search bar takes the focus and the keyboard comes up.
            ((IVisualElementController)bar.Content).SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, true);
            keyboard.IsSoftInputShown = true;

            // Setting Text, unlike executing SearchCommand, goes through the search bar's own
            // handling.
            bar.Text = "screw";
            AppHarness.Until(() => vm.ShowListIsVisible);
            // A scroll on the suggestions while the bar has focus and the keyboard is up must hide
            // the keyboard.
            List(page, "TypeaheadCollectionViewInstance").SendScrolled(new ItemsViewScrolledEventArgs { VerticalDelta = 61 });
            AppHarness.Until(() => !keyboard.IsSoftInputShown);

            AppHarness.Tap(vm.ShowFullList);
            // Each check scrolls the full list to its last row again, so further rows are
            // requested one threshold event at a time until all 27 titles are loaded.
            AppHarness.Until(() => { ScrollToEnd(List(page, "SearchCollectionViewInstance")); return Titles(vm).Length == 27; });
            Assert.Equal("Wood screw 4.0x70 mm", Titles(vm).Last());
        }

        [Fact]
        public void Submitting_a_typed_article_number_opens_its_product_and_keeps_the_hits_in_the_list()
        {
            var page = OpenSearchPage();
            var vm = page.ViewModel;
            var bar = page.FindByName<CustomSearchBarControl>("SearchControl");

            // Typing the article number fills the list first, then ForceSearch submits the same
            // text as a search.
            bar.Text = "3456789";
            AppHarness.Until(() => vm.Items.Count > 0);
            AppHarness.Tap(vm.ForceSearch, bar.Text);
            AppHarness.WaitForPage<ProductView>();
            // Going back with ".." must return to the search page that was left.
            Shell.Current.GoToAsync("..");
            AppHarness.WaitForPage<SearchProductsView>();
            AppHarness.Pump(1);

            // Back on the page, the full results list is still shown with the one hit and a count
            // text that matches it.
            Assert.True(List(page, "SearchCollectionViewInstance").IsVisible);
            Assert.Equal(new[] { "Oil filter" }, Titles(vm));
            Assert.Equal($"{vm.Items.Count} Products", vm.ResultInfoText, ignoreCase: true);
        }

        [Fact]
        public void A_licence_plate_opens_the_car_parts_finder()
        {
            var vm = OpenSearch();
            AppHarness.Tap(vm.ForceSearch, "ABC123");
            AppHarness.WaitForPage<CarPartsFindView>();
        }

        [Fact]
        public void A_scanned_barcode_opens_its_product_and_an_unknown_one_shows_the_failed_state()
        {
            AppHarness.Tap(ToHome().ViewModel.Scan);
            var scan = AppHarness.WaitForPage<ScanView>();

            // A code unknown to the shop gives AnalyseFailed, then the scanner must return to
            // Waiting with the camera on before the next code is shown.
            AppHarness.ShowCamera(BarcodeFormat.Code128, "99999999");
            AppHarness.Until(() => scan.ViewModel.CurrentState == BarcodeProcessStatus.AnalyseFailed);
            AppHarness.Until(() => scan.ViewModel.CurrentState == BarcodeProcessStatus.Waiting && CameraSource.CameraOn);

            // The known code 3456789 opens the oil filter, the same article the typed search above
            // finds.
            AppHarness.ShowCamera(BarcodeFormat.Code128, "3456789");
            var product = AppHarness.WaitForPage<ProductView>();
            AppHarness.Until(() => product.ViewModel.ProductInfoHeader.Title == "Oil filter");
        }
    }
}
