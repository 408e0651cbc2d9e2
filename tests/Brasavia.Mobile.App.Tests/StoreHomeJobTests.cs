/*
 * UI tests cover the Home tab, store selection, the My store page, home-area settings and remote
 * route limitations. OnHome fixes market 1 in Swedish with a chosen store and returns the Home
 * view model at the tab root, using ToTabRoot to switch and pop the tab. The store tests go from
 * the store tile through My store and store selection to the store list, where searching,
 * selecting and saving change the saved store. Tests that change stub market data, settings or the
 * environment restore them in finally blocks. They clear the local cache so that the app fetches
 * the changed data again.
 */
using System;
using System.Linq;
using Android.Views;
using Brasavia.Mobile.App.Business.Startup.AppAreas;
using Brasavia.Mobile.App.Common.Controls;
using Brasavia.Mobile.App.Common.Controls.Navigation;
using Brasavia.Mobile.App.Droid.Renderers.Lists.DragAndDropList;
using Brasavia.Mobile.App.Common.Service.Localization;
using Brasavia.Mobile.App.Features.Home;
using Brasavia.Mobile.App.Features.Profile.Pages;
using Brasavia.Mobile.App.Features.Store;
using Brasavia.Stub.Packages;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;

namespace Brasavia.Mobile.App.Tests
{
    public class StoreHomeJobTests
    {
        /// <summary>Market 1 (sv), store 121, on the root of the Home tab.</summary>
        internal static HomeViewModel OnHome()
        {
            AppHarness.EnsureMarketChosen(1, "sv");
            AppHarness.EnsureStoreChosen();
            return (HomeViewModel)ToTabRoot<HomeView>(NavigationHelper.HomeTabUrl).BindingContext;
        }

        internal static Page ToTabRoot<T>(string tab) where T : Page
        {
            // Switching tabs alone can leave a pushed page on the tab, so the tab is popped to its
            // root before the root page is awaited.
            Shell.Current.GoToAsync("///" + tab);
            AppHarness.Pump();
            App.AppShell.PopTabToRootAsync(tab, false);
            AppHarness.Pump();
            return AppHarness.WaitForPage<T>();
        }

        private static HomeTileViewModel Tile(HomeViewModel home, StartPageTileTypeEnum type)
        {
            // Tiles load asynchronously, so the tile type is awaited before the first match is
            // returned.
            AppHarness.Until(() => home.AppAreas.Any(t => t.TileType == type));
            return home.AppAreas.First(t => t.TileType == type);
        }

        private static StoreListViewModel OpenStoreList(bool useLocation)
        {
            // The path runs from the store tile to My store, then Select to the store-selection
            // page, and finally to the list by location or by manual choice.
            AppHarness.Tap(Tile(OnHome(), StartPageTileTypeEnum.Store).Select);
            AppHarness.Tap(((MyStoreViewModel)AppHarness.WaitForPage<MyStoreView>().BindingContext).Select);
            var select = (SelectStoreViewModel)AppHarness.WaitForPage<SelectStoreView>().BindingContext;
            AppHarness.Tap(useLocation ? select.UseLocation : select.ChooseLocation);
            var list = (StoreListViewModel)AppHarness.WaitForPage<StoreListView>().BindingContext;
            // The list is returned only once it has loaded at least one store.
            AppHarness.Until(() => list.IsLoaded && list.StoresList.Count > 0);
            return list;
        }

        /// <summary>Whether the café heading and text and the café images show.</summary>
        private static bool[] CafeShown(Page page)
        {
            var images = page.FindByName<Xamarin.Forms.View>("CafeImagesControl");
            var layout = (StackLayout)images.Parent;
            // The café heading and text are the sibling just before the images control in the same
            // StackLayout.
            return new[] { layout.Children[layout.Children.IndexOf(images) - 1].IsVisible, images.IsVisible };
        }

        [Fact]
        public void Select_my_store_filters_the_market_stores_and_saves_the_tapped_one()
        {
            var list = OpenStoreList(false);
            // Without a search the list holds the market's three stores, one map pin each.
            Assert.Equal(new[] { 121, 146, 118 }, list.StoresList.Select(s => s.Id));
            Assert.Equal(3, list.MapPins.Count);

            // The search "LUN" leaves only Lund.
            list.SearchCommand.Execute("LUN");
            Assert.Equal("Lund", Assert.Single(list.StoresList).Name);
            list.Selected = list.StoresList[0];
            // Saving stores Lund's id, 146, as the selected store and returns to My store.
            AppHarness.Tap(list.SaveStore);

            Assert.Equal(146, ViewModelLocator.Settings.SelectedStoreId);
            var page = AppHarness.WaitForPage<MyStoreView>();
            AppHarness.Until(() => ((MyStoreViewModel)page.BindingContext).StoreName == "Brasavia Lund");
            AppHarness.Pump();
            // Lund has no café, so the heading and the images are hidden.
            Assert.Equal(new[] { false, false }, CafeShown(page));
        }

        [Fact]
        public void Store_list_with_a_location_puts_the_nearest_store_first_and_selects_it()
        {
            // The device location comes from this environment variable; it is cleared in finally
            // so later tests run without a location.
            Environment.SetEnvironmentVariable("BRASAVIA_LOCATION", "55.6050,13.0038");
            try
            {
                var list = OpenStoreList(true);
                AppHarness.Until(() => list.Selected != null);
                // With a location the list is ordered nearest first, and the nearest store becomes
                // Selected.
                Assert.Equal(new[] { "Malmö", "Lund", "Helsingborg" }, list.StoresList.Select(s => s.Name));
                Assert.Equal("Malmö", list.Selected.Name);
                Assert.True(list.ShowUser);
            }
            finally
            {
                Environment.SetEnvironmentVariable("BRASAVIA_LOCATION", null);
            }
        }

        [Fact]
        public void Saving_without_a_selected_store_keeps_the_store_and_the_page()
        {
            var list = OpenStoreList(false);
            // A search that matches nothing leaves no store selected, so saving has nothing to
            // save.
            list.SearchCommand.Execute("no such store");
            Assert.Empty(list.StoresList);
            AppHarness.Tap(list.SaveStore);

            Assert.IsType<StoreListView>(AppHarness.CurrentPage);
            // The saved store stays 121 and the list page stays open.
            Assert.Equal(121, ViewModelLocator.Settings.SelectedStoreId);
        }

        [Fact]
        public void My_store_page_shows_the_saved_store_with_hours_pin_description_and_images()
        {
            AppHarness.Tap(Tile(OnHome(), StartPageTileTypeEnum.Store).Select);
            var page = AppHarness.WaitForPage<MyStoreView>();
            var vm = (MyStoreViewModel)page.BindingContext;
            // Three store images are awaited as the sign that the store has fully loaded.
            AppHarness.Until(() => vm.StoreImages.Count == 3);

            Assert.Equal("Brasavia Helsingborg", vm.StoreName);
            Assert.Equal("Vårt varuhus vid hamnen.", vm.StoreDescription);
            Assert.Equal("Kaffe och bullar hela dagen.", vm.CafeText);
            Assert.Single(vm.CafeImages);
            Assert.Equal(new[] { true, true }, CafeShown(page));
            // The pin's latitude is compared to 5 decimal places.
            Assert.Equal(56.0788008, Assert.Single(vm.MapPins).Position.Latitude, 5);
            Assert.Equal("måndag-fredag 08.00 - 20.00", vm.Store.OpeningHours.Select(o => o.Name + " " + o.Hours).First());
            // The opening-hours layout holds 5 rows for this store.
            Assert.Equal(5, ((StackLayout)page.FindByName("OpeningHoursLayout")).Children.Count);

            AppHarness.Tap(vm.Call);
            // Calling goes to the phone dialer as a recorded device request with the store's
            // number.
            Assert.Equal("PhoneDialer: 042-100 00 21", Recorded.DeviceRequests.Last().ToString());

            // Back on the page, the store is fetched again and the bound store is replaced on the main thread.
            GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<Common.Service.Cache.ILocalMachineCache>().ClearAsync().Wait();
            var onMainThread = new System.Collections.Generic.List<bool>();
            // Each change of Store records whether it was raised on the main looper's thread.
            vm.PropertyChanged += (s, e) => { if (e.PropertyName == nameof(vm.Store)) onMainThread.Add(Android.OS.MainLooper.IsMainThread); };
            AppHarness.Tap(vm.Select);
            AppHarness.WaitForPage<SelectStoreView>();
            // Popping the selection page brings My store back, which fetches the store again now
            // that the cache is empty.
            Shell.Current.Navigation.PopAsync(false);
            AppHarness.Until(() => onMainThread.Any());
            Assert.All(onMainThread, Assert.True);
        }

        [Fact]
        public void My_store_page_shows_a_one_off_special_day_dated_today()
        {
            var home = OnHome();
            var days = AppHarness.Shared.Shop.Market(1).SpecialDays;
            var cache = GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<Common.Service.Cache.ILocalMachineCache>();
            // A special day dated today, with hours and a Swedish name, is added to market 1 and
            // removed in finally.
            var stocktaking = new Stub.Server.SpecialDayData { Date = DateTime.Today, Hours = "10:00-15:00", Name = { ["sv"] = "Inventering" } };
            days.Add(stocktaking);
            try
            {
                // The cache is cleared so the store is fetched again with the new special day.
                cache.ClearAsync().Wait();
                AppHarness.Tap(Tile(home, StartPageTileTypeEnum.Store).Select);
                var page = AppHarness.WaitForPage<MyStoreView>();
                AppHarness.Until(() => ((MyStoreViewModel)page.BindingContext).Store != null);
                AppHarness.Pump();

                // Each row's text is its labels joined together, using formatted text where a
                // label has it.
                var rows = ((StackLayout)page.FindByName("OpeningHoursLayout")).Children
                    .Select(r => string.Concat(((StackLayout)r).Children.OfType<Label>().Select(l => l.FormattedText?.ToString() ?? l.Text)));
                // The hours "10:00-15:00" are shown as "10.00 - 15.00" after the day's Swedish
                // name.
                Assert.Contains("Inventering: 10.00 - 15.00", rows);
            }
            finally
            {
                days.Remove(stocktaking);
                cache.ClearAsync().Wait();
            }
        }

        [Fact]
        public void Home_shows_greeting_and_tiles_and_a_tile_tap_opens_its_page()
        {
            var home = OnHome();
            AppHarness.Until(() => home.AppAreas.Count > 0 && home.WelcomeText != null);
            Assert.Equal(AppResources.HomeView_WelcomeText, home.WelcomeText);
            // The store tile's title is the chosen store's town.
            Assert.Equal("Helsingborg", Tile(home, StartPageTileTypeEnum.Store).Title);

            AppHarness.Tap(Tile(home, StartPageTileTypeEnum.Discover).Select);
            AppHarness.WaitForPage<Features.Discover.DiscoverView>();

            // OnHome returns to the Home tab root before the search button is tried.
            home = OnHome();
            AppHarness.Tap(home.Search);
            AppHarness.WaitForPage<Features.Search.SearchProductsView>();
        }

        [Fact]
        public void Store_tile_without_a_store_opens_store_selection()
        {
            var home = OnHome();
            // Clearing the setting makes the store tile open store selection instead of My store;
            // the store is chosen again in finally.
            ViewModelLocator.Settings.SelectedStore = null;
            try
            {
                AppHarness.Tap(Tile(home, StartPageTileTypeEnum.Store).Select);
                AppHarness.WaitForPage<SelectStoreView>();
            }
            finally
            {
                AppHarness.EnsureStoreChosen();
            }
        }

        [Fact]
        public void Home_areas_chosen_and_moved_in_settings_show_on_home_in_that_order()
        {
            var home = OnHome();
            // Home settings are opened from the Profile tab root.
            ToTabRoot<Page>(NavigationHelper.ProfileTabUrl);
            NavigationHelper.NavigateToAsync(NavigationHelper.HomeSettingsUrl);
            var page = AppHarness.WaitForPage<HomeSettingsView>();
            var settings = (HomeSettingsViewModel)page.BindingContext;
            // The drag must reach the Android list view behind the Forms control, taken from its
            // renderer.
            var rows = ((DragAndDropListViewRenderer)Platform.GetRenderer(ProfileJobTests.All(page).OfType<DragAndDropListView>().Single())).Control;
            AppHarness.Until(() => settings.AndroidItems.Count > 0);
            FakeGroupedListItem Row(StartPageTileTypeEnum type) => settings.AndroidItems.First(x => x.Tile?.TileType == type);
            var areas = GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<IAppAreaService>();
            // The selected tile keys are saved before the changes, to be restored at the end.
            var before = areas.GetSelectedTileKeysAsync().Result.ToList();

            // Cars is excluded and Receipts included.
            settings.ExcludeItem.Execute(Row(StartPageTileTypeEnum.Cars));
            settings.IncludeItem.Execute(Row(StartPageTileTypeEnum.Receipts));
            AppHarness.Pump();
            // The third tile (row 0 is the heading) is held down, then dragged up to the first tile's place.
            var third = settings.AndroidItems[3].Tile.TileType;
            // Native children 3 and 1 show AndroidItems 3 and 1, the third tile and the first.
            Android.Views.View from = rows.GetChildAt(3), to = rows.GetChildAt(1);
            float x = from.Left + from.Width / 2f, y = from.Top + from.Height / 2f, toY = to.Top + to.Height / 2f;
            // Touch times count from a down time of 0: the move comes 600 ms after the down and
            // the release 100 ms after the move, both at the first tile's height.
            rows.DispatchTouchEvent(MotionEvent.Obtain(0, 0, MotionEventActions.Down, x, y, MetaKeyStates.None));
            rows.DispatchTouchEvent(MotionEvent.Obtain(0, 600, MotionEventActions.Move, x, toY, MetaKeyStates.None));
            rows.DispatchTouchEvent(MotionEvent.Obtain(0, 700, MotionEventActions.Up, x, toY, MetaKeyStates.None));
            Shell.Current.GoToAsync("..");

            // Home then shows 5 areas with the dragged tile first and without Cars.
            AppHarness.Until(() => home.AppAreas.Count == 5 && home.AppAreas[0].TileType == third);
            Assert.DoesNotContain(home.AppAreas, t => t.TileType == StartPageTileTypeEnum.Cars);
            areas.SetSelectedTileKeysAsync(before).Wait();
        }

        [Theory]
        [InlineData(true, false, null, true, false)]
        [InlineData(false, true, null, true, true)]
        [InlineData(false, true, null, false, false)]
        [InlineData(false, false, "99.0", false, false)]
        [InlineData(false, false, "0.1", false, true)]
        public void Navigation_follows_the_remote_limitation_of_the_route(bool blocked, bool warning, string minimumVersion, bool answer, bool opens)
        {
            var home = OnHome();
            var limitations = AppHarness.Shared.Shop.Market(1).Limitations;
            var cache = GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<Common.Service.Cache.ILocalMachineCache>();
            // The limitation targets the "discover" route, and its Swedish title is what a dialog
            // shows.
            limitations.Add(new Stub.Server.LimitationData { Identifier = "discover", IsBlocked = blocked, IsWarning = warning, MinimumVersion = minimumVersion, Title = { ["sv"] = "Upptäck" } });
            try
            {
                // The cache is cleared so the app fetches the limitation just added.
                cache.ClearAsync().Wait();
                AppHarness.Tap(Tile(home, StartPageTileTypeEnum.Discover).Select);
                AppHarness.Pump(1);
                var alert = Android.App.Dialog.Showing.OfType<Xamarin.Forms.Platform.Android.PageDialog>().FirstOrDefault();
                // A dialog titled with the limitation is expected only when blocked or warning.
                Assert.Equal(blocked || warning ? "Upptäck" : null, alert?.Title);
                if (alert != null)
                {
                    // Accepting presses the first button that is not cancel, falling back to
                    // cancel if that is the only button; declining presses cancel.
                    AppHarness.Answer(answer ? alert.Buttons.FirstOrDefault(b => b != alert.CancelText) ?? alert.CancelText : alert.CancelText);
                    AppHarness.Pump(1);
                }

                Assert.Equal(opens, AppHarness.CurrentPage is Features.Discover.DiscoverView);
            }
            finally
            {
                // Clear removes every limitation of the market, and the cache is emptied so later
                // tests fetch the list without them.
                limitations.Clear();
                cache.ClearAsync().Wait();
            }
        }
    }
}
