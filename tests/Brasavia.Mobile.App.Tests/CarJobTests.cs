/*
 * Drives the car-parts screens through AppHarness. Each test first sets market 1 and store 121 and
 * goes to the home tab. It then reaches the selector by URL and moves forward by tapping commands
 * or setting pickers, waiting with WaitForPage and Until before reading each view model. Saved
 * cars are kept in the user account cache, so tests that save or add a car first empty that list.
 * One test hooks TaskScheduler.UnobservedTaskException while it changes store, and it unhooks the
 * handler and puts store 121 back in finally.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Brasavia.Mobile.App.Common.Controls.Navigation;
using Brasavia.Mobile.App.Common.Service.Cache.User;
using Brasavia.Mobile.App.Common.Service.Localization;
using Brasavia.Mobile.App.Common.Service.Settings;
using Brasavia.Mobile.App.Features.Car;
using Brasavia.Mobile.App.Features.Car.Find;
using Brasavia.Mobile.App.Features.Car.Find.Models;
using Brasavia.Mobile.App.Features.Car.Product;
using Brasavia.Mobile.App.Features.Product.Item.Controls;
using Brasavia.Mobile.App.Features.Profile.Pages.Cars;
using Brasavia.Mobile.App.Features.Store.Popup;
using Brasavia.Mobile.App.Styles;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;

namespace Brasavia.Mobile.App.Tests
{
    /// <summary>Car selector, car-parts categories, product list, car info, car-part page, saved cars.</summary>
    public class CarJobTests
    {
        /// <summary>Market 1 (English) and store 121 chosen, the home tab shown.</summary>
        internal static void EnsureStore()
        {
            AppHarness.EnsureMarketChosen(1, "en");
            AppHarness.EnsureStoreChosen(121);
            // Going to the home tab gives every test the same starting page, wherever the last
            // test ended.
            Go(NavigationHelper.HomeTabFullUrl);
        }

        internal static void Go(string url)
        {
            // The navigation task is discarded, so progress depends on the following Pump.
            _ = NavigationHelper.NavigateToAsync(url, false);
            AppHarness.Pump();
        }

        /// <summary>The alert, action sheet or prompt on screen.</summary>
        internal static T Vm<T>() => (T)AppHarness.CurrentPage.BindingContext;

        /// <summary>
        /// Walks the logical tree depth first and yields every descendant of type T before
        /// searching that element's own children; the root itself is never tested.
        /// </summary>
        static IEnumerable<T> Find<T>(Element e)
        {
            foreach (var c in ((IElementController)e).LogicalChildren)
            {
                if (c is T t)
                    yield return t;
                foreach (var d in Find<T>(c))
                    yield return d;
            }
        }

        /// <summary>
        /// Opens the selector from a freshly prepared home tab and returns its view model once the
        /// page is on screen.
        /// </summary>
        static CarSelectorViewModel OpenSelector()
        {
            EnsureStore();
            Go(NavigationHelper.LorderenSelectCarUrl);
            AppHarness.WaitForPage<CarSelectorView>();
            return Vm<CarSelectorViewModel>();
        }

        static CarPartsFindViewModel FindParts(string plate)
        {
            AppHarness.Tap(OpenSelector().SearchCar, plate);
            AppHarness.WaitForPage<CarPartsFindView>();
            var vm = Vm<CarPartsFindViewModel>();
            // Tests read both the categories and the extended car info right away, so the wait
            // covers both.
            AppHarness.Until(() => vm.Items.Any() && vm.CarInfo.ExtendedCarInfo != null);
            return vm;
        }

        /// <summary>
        /// Empties the saved-car list so that a plate search offers CarCanBeSaved and the car list
        /// starts out empty.
        /// </summary>
        static void ForgetSavedCars()
        {
            EnsureStore();
            var cache = GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<IUserAccountCache>();
            var cars = cache.GetAsync(CarCacheItem.CacheKey, CarCacheItem.Create);
            // Result is only read below after polling shows the task has completed.
            AppHarness.Until(() => cars.IsCompleted);
            cars.Result.Cars.Clear();
            // The emptied item is written back with SetAsync, and the wait ensures the write has
            // finished before the test goes on.
            var saved = cache.SetAsync(CarCacheItem.CacheKey, cars.Result);
            AppHarness.Until(() => saved.IsCompleted);
        }

        [Fact]
        public void Plate_search_shows_the_cars_part_categories_and_saves_the_car()
        {
            ForgetSavedCars();
            var vm = FindParts("abc 123");

            Assert.True(vm.IsMainView);
            Assert.Equal("Car", vm.Items.OfType<CarPartsCategoryViewModel>().Single().Name);
            // The plate is stored with the space removed but its case kept: "abc 123" becomes
            // "abc123".
            Assert.Equal("abc123", vm.CarInfo.LicensePlateNo);
            Assert.True(vm.CarInfo.CarCanBeSaved);
            // While the car pages are shown, the status bar must use the car-parts blue, compared
            // in its Android colour form.
            Assert.Equal((StyleHelper.BrasaviaBlueCarmcColor.ToAndroid(), false), AppHarness.StatusBar());

            AppHarness.Tap(vm.CarInfo.SaveCar);

            Assert.False(vm.CarInfo.CarCanBeSaved);
            Assert.Equal(string.Format(AppResources.Lorderen_CarAddedToSavedCars, "abc123"), vm.ConfirmationMessage);
            // Reopening the selector and refreshing its list shows that the car was stored, not
            // just flagged on the page.
            AppHarness.Tap(OpenSelector().CarList.Refresh);
            Assert.Equal("abc123", Vm<CarSelectorViewModel>().CarList.Items.Single().LicensePlate);
        }

        [Theory]
        [InlineData("ZZZ 999")]
        [InlineData("not a plate")]
        public void A_plate_without_a_car_shows_the_warning(string plate)
        {
            var vm = OpenSelector();

            AppHarness.Tap(vm.SearchCar, plate);

            Assert.Equal(AppResources.CarSelectorView_NoSearchResult, vm.WarningMessage);
            // The warning is shown inline, so no page dialog may be open and the selector must
            // stay on screen.
            Assert.Empty(Android.App.Dialog.Showing.OfType<PageDialog>());
            Assert.IsType<CarSelectorView>(AppHarness.CurrentPage);
            // Searching again with empty text clears the warning.
            AppHarness.Tap(vm.SearchCar, "");
            Assert.Null(vm.WarningMessage);
        }

        [Fact]
        public void Make_model_and_type_are_chosen_step_by_step()
        {
            var vm = OpenSelector();
            // Two brands must be loaded. Each picker below becomes enabled only after the one
            // before it has a choice.
            AppHarness.Until(() => vm.Brands.Count == 2);
            // The test relies on tree order: make, then model, then type.
            var pickers = Find<Picker>(AppHarness.CurrentPage).ToList();
            Assert.False(vm.IsModelsEnabled);

            pickers[0].SelectedItem = vm.Brands.Single(b => b.Name == "Volvo");
            AppHarness.Until(() => vm.IsModelsEnabled);
            Assert.False(vm.IsTypesEnabled);
            pickers[1].SelectedIndex = 0;
            AppHarness.Until(() => vm.IsTypesEnabled);
            Assert.Equal("2.0 (145 hk)", vm.Types.Single().Name);
            // Choosing the type alone moves on to the parts page.
            pickers[2].SelectedIndex = 0;

            AppHarness.WaitForPage<CarPartsFindView>();
            var find = Vm<CarPartsFindViewModel>();
            AppHarness.Until(() => find.Items.Any());
            Assert.Equal("Car", find.Items.OfType<CarPartsCategoryViewModel>().Single().Name);
            // A car chosen by make, model and type has no plate.
            Assert.False(find.CarInfo.HasLicensePlateNo);
        }

        [Fact]
        public void A_category_leads_to_the_fitting_parts_and_a_parts_page()
        {
            var vm = FindParts("ABC123");

            AppHarness.Tap(vm.Select, vm.Items.OfType<CarPartsCategoryViewModel>().Single());
            // The sub-category page uses the same view model type, so the location ending in /sub
            // is what marks the move.
            AppHarness.Until(() => AppHarness.Location.EndsWith("/sub"));
            var sub = Vm<CarPartsFindViewModel>();
            AppHarness.Until(() => sub.Items.Any());
            Assert.True(sub.IsSubView);
            // Sub-category order is not checked; the names are sorted before comparing.
            Assert.Equal(new[] { "Brakes", "Car care", "Filters" }, sub.Items.OfType<CarPartsCategoryItemViewModel>().Select(c => c.Name).OrderBy(n => n));

            AppHarness.Tap(sub.Select, sub.Items.OfType<CarPartsCategoryItemViewModel>().Single(c => c.Name == "Brakes"));
            AppHarness.WaitForPage<CarPartsProductListView>();
            var list = Vm<CarPartsProductListViewModel>();
            AppHarness.Until(() => list.Items.Any());
            Assert.Equal("To ABC123", list.ForCarText);
            var parts = list.Items.OfType<LorderenProductItemViewModel>().ToList();
            // Unlike the categories, parts are compared in their listed order.
            Assert.Equal(new[] { "Front brake pads", "Front brake discs, 2-pack" }, parts.Select(p => p.Product.Title));
            Assert.Equal("399:-", parts[0].Product.Prices.IntText);
            Assert.Contains("5+", parts[0].Product.StockAndStore.StockIndicator.AmountText);

            AppHarness.Tap(list.SelectItem, parts[1]);
            AppHarness.WaitForPage<CarPartsProductView>();
            var part = Vm<CarPartsProductViewModel>();
            // Both attributes and stock must be loaded before the header, stock and attribute
            // assertions.
            AppHarness.Until(() => part.CarPartInfo.ArticleAttributes.Any() && part.StockAndStore.StockLoaded);
            Assert.Equal("Front brake discs, 2-pack", part.ProductInfoHeader.Title);
            Assert.Equal("899:-", part.ProductInfoHeader.Prices.IntText);
            Assert.Contains("1+", part.StockAndStore.StockIndicator.AmountText);
            Assert.Contains("ABC123", part.CarPartInfo.ImportantForLicensePlateNumber);
            Assert.Contains(part.CarPartInfo.ArticleAttributes, a => a.Name == "Engine code" && a.Value == "B4204S3");

            // Empties the cart so that the single line checked afterwards can only come from this
            // add.
            ViewModelLocator.CartService.ClearCartAsync(default).Wait();
            AppHarness.Tap(ProfileJobTests.All(AppHarness.CurrentPage).OfType<AddToCartControl>().Single().Command);
            AppHarness.Until(() => part.AddToCart.IsAdded);
            // The page opened was parts[1], the brake discs, whose article id must be the only
            // cart line.
            Assert.Equal("2345680", ViewModelLocator.CartService.GetCartAsync(default).Result.Items.Single().ArticleId);
            // The page's store-change work runs unawaited: a fault in it surfaces when its task is collected.
            GC.Collect();
            // Collecting before subscribing drains faults left by earlier work, so only faults
            // raised by the store change are counted.
            GC.WaitForPendingFinalizers();
            var faults = new List<Exception>();
            EventHandler<UnobservedTaskExceptionEventArgs> fault = (_, e) => faults.Add(e.Exception);
            TaskScheduler.UnobservedTaskException += fault;
            try
            {
                AppHarness.Tap(part.StockAndStore.StorePicker.Select);
                var popup = (SelectStorePopupViewModel)PopupNavigation.Instance.PopupStack.Last().BindingContext;
                // The store list fills asynchronously and may hold rows without a Model, so the
                // test waits for Id 118 before tapping it.
                AppHarness.Until(() => popup.Stores.Any(s => s.Model?.Id == 118));
                AppHarness.Tap(popup.SelectStore, popup.Stores.First(s => s.Model?.Id == 118));
                // The change counts as done only when both the picker value and the stock text (5+
                // here, against 1+ at store 121) have updated.
                AppHarness.Until(() => part.StockAndStore.StorePicker.Value.Id == 118 && part.StockAndStore.StockIndicator.AmountText.Contains("5+"));
                // Lets the remaining continuations run, then forces finalization so that any
                // faulted, unobserved task reports into faults before the assertion.
                AppHarness.Pump(1);
                GC.Collect();
                GC.WaitForPendingFinalizers();
                Assert.Empty(faults);
            }
            finally
            {
                // Runs even when an assertion fails: it unhooks the handler so it collects nothing
                // from later tests, and returns from store 118 to 121.
                TaskScheduler.UnobservedTaskException -= fault;
                AppHarness.EnsureStoreChosen(121);
            }
        }

        [Fact]
        public void Car_info_shows_the_cars_details()
        {
            var vm = FindParts("XYZ 78A");

            AppHarness.Tap(vm.CarInfo.ShowCarInfo);

            AppHarness.WaitForPage<CarInfoView>();
            var info = Vm<CarInfoViewModel>();
            Assert.Equal("XYZ78A", info.Car.LicensePlate);
            // The VIN may appear in either column of the detail grid, so both are checked; the
            // null-conditional covers rows without that column.
            Assert.Contains(info.CarDetails.Items, i => i.Column1?.Text == "WVWZZZAUZFW000002" || i.Column2?.Text == "WVWZZZAUZFW000002");
        }

        [Fact]
        public void Saved_cars_are_added_by_plate_opened_and_removed()
        {
            ForgetSavedCars();
            Go(NavigationHelper.CarsUrl);
            var cars = Vm<CarsViewModel>();

            AppHarness.Tap(cars.AddCar);
            // Confirming an empty plate adds no car.
            AppHarness.Answer(AppResources.Alert_OK, "");
            Assert.Empty(cars.CarList.Items);
            AppHarness.Tap(cars.AddCar);
            AppHarness.Answer(AppResources.Alert_OK, "ZZZ 999");
            // An unknown plate opens a page dialog with the no-result message, and that dialog is
            // dismissed before the next prompt.
            Assert.Equal(AppResources.CarsView_Dialog_NoSearchResult, Assert.Single(Android.App.Dialog.Showing.OfType<PageDialog>()).Message);
            AppHarness.Answer(AppResources.Alert_Cancel);
            AppHarness.Tap(cars.AddCar);
            AppHarness.Answer(AppResources.Alert_OK, "ABC 123");
            Assert.Equal("ABC123", cars.CarList.Items.Single().LicensePlate);
            AppHarness.Tap(cars.AddCar);
            // "ABC123" matches the car saved from "ABC 123", so the duplicate check compares
            // plates after the space is removed.
            AppHarness.Answer(AppResources.Alert_OK, "ABC123");
            Assert.Equal(AppResources.CarsView_Dialog_CarAlreadyAdded, AppHarness.Dialog().Message);
            AppHarness.Answer(AppResources.Alert_OK);

            AppHarness.Tap(cars.CarList.NavigateToCar, cars.CarList.Items.Single());
            AppHarness.WaitForPage<CarView>();
            var car = Vm<CarViewModel>();
            Assert.Equal("ABC123", car.Title);
            AppHarness.Tap(car.RemoveCar);
            AppHarness.Answer(AppResources.Alert_OK);
            AppHarness.WaitForPage<CarsView>();
            // The list is refreshed by hand after returning, and removal is only checked after
            // that refresh.
            AppHarness.Tap(cars.CarList.Refresh);
            Assert.Empty(cars.CarList.Items);
        }
    }
}
