using System.Linq;
using System.Threading;
using Brasavia.Mobile.App.Common.Service.Settings;
using Brasavia.Mobile.App.Features.Car.Find;
using Brasavia.Mobile.App.Features.Home;
using Brasavia.Mobile.App.Features.Product;
using Brasavia.Mobile.App.Features.Product.Item;
using Brasavia.Mobile.App.Features.Search;
using Brasavia.Mobile.App.Features.Search.ListHeader.Popup;
using Brasavia.Mobile.App.Features.Search.Scan;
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
                await Shell.Current.CurrentItem.CurrentItem.Navigation.PopToRootAsync(false);
            });
            AppHarness.Until(() => AppHarness.CurrentPage is HomeView);
            AppHarness.Pump();
            return (HomeView)AppHarness.CurrentPage;
        }

        internal static SearchProductsViewModel OpenSearch()
        {
            AppHarness.Tap(ToHome().ViewModel.Search);
            return AppHarness.WaitForPage<SearchProductsView>().ViewModel;
        }

        private static string[] Titles(SearchProductsViewModel vm) => vm.Items.OfType<ProductItemViewModel>().Select(p => p.Title).ToArray();

        [Fact]
        public void Typing_gives_suggestions_then_the_full_list_and_a_recent_search()
        {
            var vm = OpenSearch();

            vm.SearchCommand.Execute("bra");
            AppHarness.Until(() => vm.ShowListIsVisible);
            Assert.True(vm.TypeAheadIsVisible);
            Assert.Contains("brake", vm.Suggestions.Select(s => s.Text));
            Assert.Equal(new[] { "Front brake pads", "Front brake discs, 2-pack" }, Titles(vm));

            AppHarness.Tap(vm.ShowFullList);
            Assert.True(vm.FullListIsVisible);
            Assert.Equal("3 Products", vm.ResultInfoText, ignoreCase: true);

            vm.SearchCommand.Execute("");
            AppHarness.Until(() => vm.RecentSearchesViewIsVisible && vm.RecentSearches.Items.Any(r => r.Text == "bra"));
            Assert.Empty(vm.Items);
        }

        [Fact]
        public void A_query_under_three_characters_is_not_sent_and_clears_the_list()
        {
            var vm = OpenSearch();
            vm.SearchCommand.Execute("oil");
            AppHarness.Until(() => vm.Items.Count > 0);

            vm.SearchCommand.Execute("oi");
            AppHarness.Pump();
            Assert.Empty(vm.Items);
            Assert.Equal(0, vm.TotalCount);
            Assert.True(vm.TypeAheadIsVisible);
        }

        [Fact]
        public void Filter_and_sort_narrow_and_order_the_list()
        {
            var vm = OpenSearch();
            AppHarness.Tap(vm.ForceSearch, "brake");
            AppHarness.Until(() => vm.FullListIsVisible && Titles(vm).Length == 2);

            AppHarness.Tap(vm.Header.FilterPicker.Select);
            var popup = (SearchPopupViewModel)PopupNavigation.Instance.PopupStack.Last().BindingContext;
            AppHarness.Until(() => popup.Items.Any(g => g.Id == "Others"));
            AppHarness.Tap(popup.Select, popup.Items.First(g => g.Id == "Others").First(v => v.Id == "IsReducedPrice"));
            AppHarness.Tap(popup.SortBy.Select, popup.SortBy.Items.First(s => s.Id == "SORT_PRICE_DESC"));
            PopupNavigation.Instance.PopAsync();
            AppHarness.Until(() => Titles(vm).Length == 1);
            Assert.Equal("SORT_PRICE_DESC", vm.Header.FilterPicker.Value.SortKey);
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

            AppHarness.ShowCamera(BarcodeFormat.Code128, "99999999");
            AppHarness.Until(() => scan.ViewModel.CurrentState == BarcodeProcessStatus.AnalyseFailed);
            AppHarness.Until(() => scan.ViewModel.CurrentState == BarcodeProcessStatus.Waiting && CameraSource.CameraOn);

            AppHarness.ShowCamera(BarcodeFormat.Code128, "3456789");
            var product = AppHarness.WaitForPage<ProductView>();
            AppHarness.Until(() => product.ViewModel.ProductInfoHeader.Title == "Oil filter");
        }
    }
}
