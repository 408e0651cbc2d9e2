/*
 * Drives the Find tab's category tree and the Discover feed, and checks what the product lists
 * show against the shared server data. OpenBrakes chooses store 146, opens category "20" under
 * "2", and returns once both products and their stock have loaded. Refine opens the filter popup
 * on that list, applies one choice, closes the popup and pumps the UI loop, so the caller's wait
 * sees the reloaded list. The category test changes the chosen store and restores it in finally.
 * The Discover test taps posts in turn and goes back between them, so each step relies on the page
 * left by the one before.
 */
using System.Linq;
using Brasavia.Mobile.App.Common.Controls.Navigation;
using Brasavia.Mobile.App.Features.Discover;
using Brasavia.Mobile.App.Features.Discover.ProductList;
using Brasavia.Mobile.App.Features.Find;
using Brasavia.Mobile.App.Features.Find.Filter;
using Brasavia.Mobile.App.Features.Product.Item;
using Rg.Plugins.Popup.Services;
using Xunit;

namespace Brasavia.Mobile.App.Tests
{
    public class FindJobTests
    {
        /// <summary>
        /// Returns an array so that Assert.Equal and SequenceEqual compare the order of the titles
        /// as well as the titles themselves.
        /// </summary>
        private static string[] Titles(System.Collections.Generic.IEnumerable<ProductItemViewModel> items) => items.Select(i => i.Title).ToArray();

        /// <summary>
        /// Returns only once the list holds two items and every item's stock is loaded, so callers
        /// can read stock text and sort or filter at once.
        /// </summary>
        private static ProductListViewModel OpenBrakes()
        {
            StoreHomeJobTests.OnHome();
            // Store 146 is chosen before the tab opens, so the list shows that store's stock; the
            // caller must choose the default store again afterwards.
            AppHarness.EnsureStoreChosen(146);
            var find = (FindViewModel)StoreHomeJobTests.ToTabRoot<FindView>(NavigationHelper.FindTabUrl).BindingContext;
            AppHarness.Until(() => find.Items.Count > 0);
            // The level-one order is asserted before any tap, so a change in the tree fails here
            // rather than in a later lookup.
            Assert.Equal(new[] { "Fritid", "Bil", "Hem" }, find.Items.Where(i => i.Level == 1).Select(i => i.Name));
            // The tree can keep its open state across tests in the same app session, so "2" is
            // tapped only when its child "20" isn't already listed.
            if (!find.Items.Any(i => i.Id == "20"))
            {
                AppHarness.Tap(find.Select, find.Items.First(i => i.Id == "2"));
            }
            AppHarness.Until(() => find.Items.Any(i => i.Id == "20"));
            AppHarness.Tap(find.Select, find.Items.First(i => i.Id == "20"));
            var list = (ProductListViewModel)AppHarness.WaitForPage<ProductListView>().BindingContext;
            // Both conditions are needed: the count can reach two before the stock calls return
            // and set StockLoaded.
            AppHarness.Until(() => list.Items.Count == 2 && list.Items.All(i => i.StockAndStore.StockLoaded));
            return list;
        }

        /// <summary>
        /// Precondition: the list page is current. The popup is read as the last entry of
        /// PopupStack, so it must be the one this tap just pushed.
        /// </summary>
        private static void Refine(ProductListViewModel list, System.Action<FilterProductsPopupViewModel> choose)
        {
            AppHarness.Tap(list.Header.FilterPicker.Select);
            var popup = (FilterProductsPopupViewModel)PopupNavigation.Instance.PopupStack.Last().BindingContext;
            choose(popup);
            // PopAsync isn't awaited; Pump(1) gives the UI loop a turn to run the close before the
            // caller starts waiting on the list.
            PopupNavigation.Instance.PopAsync();
            AppHarness.Pump(1);
        }

        [Fact]
        public void Categories_lead_to_a_product_list_with_the_store_stock_sorted_and_filtered()
        {
            try
            {
                var list = OpenBrakes();
                // With store 146 chosen, the front pads' stock reads " (5+)", leading space
                // included.
                Assert.Equal(" (5+)", list.Items.First(i => i.Title == "Bromsbelägg fram").StockAndStore.StockIndicator.AmountText);

                // Sorting by descending price puts the 2-pack of discs ahead of the pads.
                Refine(list, p => p.SortBy.Select.Execute(p.SortBy.Items.First(x => x.Id == "SORT_PRICE_DESC")));
                AppHarness.Until(() => Titles(list.Items).SequenceEqual(new[] { "Bromsskivor fram, 2-pack", "Bromsbelägg fram" }));

                // Turning InStock on leaves only the pads, which shows that the discs have no
                // stock in store 146.
                Refine(list, p => p.SortBy.InStock = true);
                AppHarness.Until(() => Titles(list.Items).SequenceEqual(new[] { "Bromsbelägg fram" }));
            }
            finally
            {
                // Called with no argument, in finally, so the default store is chosen again even
                // when an assertion fails.
                AppHarness.EnsureStoreChosen();
            }
        }

        [Fact]
        public void Discover_posts_open_their_product_list_or_their_page_and_members_get_their_discount_list()
        {
            var home = StoreHomeJobTests.OnHome();
            AppHarness.Until(() => home.AppAreas.Any(t => t.TileType == Business.Startup.AppAreas.StartPageTileTypeEnum.Discover));
            AppHarness.Tap(home.AppAreas.First(t => t.TileType == Business.Startup.AppAreas.StartPageTileTypeEnum.Discover).Select);
            var discover = (DiscoverViewModel)AppHarness.WaitForPage<DiscoverView>().BindingContext;
            // The feed is expected to hold exactly four posts before any is tapped.
            AppHarness.Until(() => discover.Posts.Count == 4);

            // Post "19" opens no app page; the last recorded device request must target its
            // campaign web page.
            AppHarness.Tap(discover.SelectListItem, discover.Posts.First(p => p.Model.Id == "19"));
            Assert.EndsWith("/web/campaign/19", Stub.Packages.Recorded.DeviceRequests.Last().Target);
            // Leaves a second before SelectListItem is tapped again.
            System.Threading.Thread.Sleep(1000);

            AppHarness.Tap(discover.SelectListItem, discover.Posts.First(p => p.Model.Id == "17"));
            var list = (DiscoverProductListViewModel)AppHarness.WaitForPage<DiscoverProductListView>().BindingContext;
            AppHarness.Until(() => list.Items.Count > 0);
            Assert.Equal(new[] { "Cykel 28\" enväxlad", "Oljefilter", "LED-lampa E27 806 lm" }, Titles(list.Items));
            // Goes back to the Discover page; the old list's view model stays in list so that the
            // next wait can tell a new page from it.
            AccountJobTests.Go(() => NavigationHelper.NavigateBackAsync());
            System.Threading.Thread.Sleep(1000);

            AppHarness.Tap(discover.SelectListItem, discover.Posts.First(p => p.Model.Id == "New"));
            // A new DiscoverProductListView is recognised by a different BindingContext, since the
            // page type alone would also match the list left by post "17".
            AppHarness.Until(() => AppHarness.CurrentPage is DiscoverProductListView && AppHarness.CurrentPage.BindingContext != list);
            list = (DiscoverProductListViewModel)AppHarness.CurrentPage.BindingContext;
            AppHarness.Until(() => list.Items.Count > 0);
            Assert.Equal(new[] { "Cykel 28\" enväxlad" }, Titles(list.Items));

            // The member discount list is opened by its URL rather than through a post, with the
            // same check for a new view model.
            NavigationHelper.NavigateToAsync(NavigationHelper.DiscoverMyBrasaviaProductListUrl);
            AppHarness.Until(() => AppHarness.CurrentPage is DiscoverProductListView && AppHarness.CurrentPage.BindingContext != list);
            list = (DiscoverProductListViewModel)AppHarness.CurrentPage.BindingContext;
            AppHarness.Until(() => list.Items.Count > 0);
            Assert.Equal(new[] { "Spolarvätska 5 l" }, Titles(list.Items));
        }
    }
}
