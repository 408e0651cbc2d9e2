using System;
using System.Linq;
using Brasavia.Mobile.App.Business.Common.Service.Cart;
using Brasavia.Mobile.App.Features.AppShell;
using Brasavia.Mobile.App.Features.Product;
using Brasavia.Mobile.App.Features.Product.Item.Controls;
using Brasavia.Stub.Packages;
using Rg.Plugins.Popup.Services;
using Xunit;

namespace Brasavia.Mobile.App.Tests
{
    public class ProductJobTests
    {
        /// <summary>Searches the article number and waits for its product page to be filled.</summary>
        internal static ProductViewModel OpenProduct(string articleId, string title)
        {
            var search = SearchJobTests.OpenSearch();
            AppHarness.Tap(search.ForceSearch, articleId);
            var vm = AppHarness.WaitForPage<ProductView>().ViewModel;
            AppHarness.Until(() => vm.ProductInfoHeader.Title == title && vm.StockAndStore.StockLoaded);
            AppHarness.Pump();
            return vm;
        }

        [Fact]
        public void The_product_page_shows_price_discounts_stock_shelf_and_documents()
        {
            var vm = OpenProduct("3456789", "Oil filter");
            AppHarness.Until(() => vm.DocumentsSection.Documents.Count > 0);

            var prices = vm.ProductInfoHeader.Prices;
            Assert.Equal("129:-", prices.IntText);
            Assert.Contains("3 for 299", Assert.Single(prices.Discounts).IntText, StringComparison.OrdinalIgnoreCase);
            Assert.True(vm.StockAndStore.StockIndicator.ShowInStock);
            Assert.Equal(121, vm.StockAndStore.StorePicker.Value.Id);
            Assert.Contains("C01", vm.StockAndStore.Location.Text);
            Assert.Contains("Oil filter for petrol and diesel engines.", vm.DescriptionSection.Description);
        }

        [Fact]
        public void Share_asks_the_phone_to_share_the_title_and_web_address()
        {
            var vm = OpenProduct("6789012", "Cordless drill 18 V");
            var before = Recorded.DeviceRequests.Count;
            AppHarness.Tap(vm.Share.ShareLink);

            var request = Assert.Single(Recorded.DeviceRequests.Skip(before));
            Assert.Equal("Share", request.Kind);
            Assert.Contains("2000056789", request.Target);
        }

        [Fact]
        public void Buy_more_and_save_puts_the_chosen_quantity_in_the_cart_and_counts_it_on_the_tab()
        {
            var vm = OpenProduct("3456789", "Oil filter");
            Cart.ClearCartAsync(default).Wait();
            AppHarness.Tap(vm.AddToCart.Add);
            var popup = (BuyMoreAndSavePopupViewModel)PopupNavigation.Instance.PopupStack.Last().BindingContext;
            AppHarness.Tap(popup.Add);

            AppHarness.Until(() => vm.AddToCart.IsAdded);
            var item = Assert.Single(Cart.GetCartAsync(default).Result.Items);
            Assert.Equal(("3456789", 3), (item.ArticleId, item.Quantity));
            var cartTab = App.AppShell.Items.SelectMany(i => i.Items).First(t => t.Route == "cart_shelltab");
            AppHarness.Until(() => Badge.GetText(cartTab) == "3");
        }

        private static ICartService Cart => ViewModelLocator.CartService;
    }
}
