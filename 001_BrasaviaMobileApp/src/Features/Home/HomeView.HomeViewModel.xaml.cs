/*
 * Drives the home screen: an ordered list of tile view models, a welcome line, a background image
 * path, and search and scan commands. The constructor subscribes to messenger messages. A change
 * to area order or settings reloads the tiles, a customer change updates the greeting, and an
 * image update message reloads the background. RefreshAsync fetches the selected tile keys while
 * the customer lookup runs alongside it, then swaps the tile collection on the UI thread. The
 * background image comes from cached app content for the selected market and language, or else
 * falls back to a bundled per-market image. Every bound property change is marshalled through
 * Dispatcher.RunOnUiThread.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading.Tasks;
using Brasavia.Mobile.App.Business.Common.Service.AppContent;
using Brasavia.Mobile.App.Business.Startup.AppAreas;
using Brasavia.Mobile.App.Business.Startup.AppAreas.Message;
using Brasavia.Mobile.App.Business.Startup.Market;
using Brasavia.Mobile.App.Common;
using Brasavia.Mobile.App.Common.Commands;
using Brasavia.Mobile.App.Common.Controls.Navigation;
using Brasavia.Mobile.App.Common.Extensions;
using Brasavia.Mobile.App.Common.Service.Cache;
using Brasavia.Mobile.App.Common.Service.Localization;
using Brasavia.Mobile.App.Common.Service.Logging;
using Brasavia.Mobile.App.Common.Service.Settings;
using Brasavia.Mobile.App.Styles;
using GalaSoft.MvvmLight.Messaging;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brasavia.Mobile.App.Features.Home
{

    [ExcludeFromCodeCoverage]
    public partial class HomeView : BaseContentPage<HomeViewModel>
    {

    }

    public class HomeViewModel : PageBaseViewModel
    {
        private readonly IAppAreaService _appAreaService;
        private readonly ILocalMachineCache _cache;
        /// <summary>
        /// Bound tile list; RefreshAsync replaces its whole contents, and WhenEnter swaps only the
        /// Store tile.
        /// </summary>
        public ObservableRangeCollection<HomeTileViewModel> AppAreas { get; }
        private TapCommand _search;
        private TapCommand _scan;
        private string _homeScreenImage;
        private string _welcomeText;

        public HomeViewModel(IAppAreaService appAreaService, ILocalMachineCache cache)
        {
            _appAreaService = appAreaService;
            _cache = cache;

            AppAreas = new ObservableRangeCollection<HomeTileViewModel>();

            Messenger.Default.Register<AppAreaOrderChangedMessage>(this, async _ =>
            {
                // RefreshAsync never reads its parameter, so null is passed.
                await InternalRefreshAsync(null).ConfigureAwait(false);
            });

            Messenger.Default.Register<BrasaviaCustomerChangedMessage>(this, async _ =>
            {
                await UpdateWelcomeTextAsync().ConfigureAwait(false);
            });


            Messenger.Default.Register<SettingsStoreChangedMessage>(this, async (_) =>
            {
                await InternalRefreshAsync(null).ConfigureAwait(false);
            });

            Messenger.Default.Register<UpdateHomeScreenImageMessage>(this, x =>
            {
                // The URL in the message is only compared against the current image.
                // SetBackgroundImage then reads the cache again, so the image changes only when
                // the cache holds a different URL. A null or empty URL is ignored.
                if (!string.IsNullOrEmpty(x?.ImageUrl))
                {
                    if (x.ImageUrl != HomeScreenImage)
                    {
                        SetBackgroundImage();
                    }
                }
            });

            // Starts loading the image at construction, without waiting for the first refresh.
            SetBackgroundImage();
        }

        public string CustomSearchBar_PlaceHolder => AppResources.CustomSearchBar_PlaceHolder;

        /// <summary>
        /// The command is created on first access and reused. The analytics event is tracked only
        /// after the navigation call has completed.
        /// </summary>
        public TapCommand Search =>
            _search ?? (_search = new TapCommand(async () =>
            {
                await NavigationHelper.NavigateToAsync(NavigationHelper.GlobalSearchUrl).ConfigureAwait(false);

                Analytics.TrackEvent(new AnalyticsEvent(AnalyticsEventName.SelectContent)
                {
                    { AnalyticsParameter.ItemId, "search" },
                    { AnalyticsParameter.ContentType, "home" },
                });

            }));

        public TapCommand Scan =>
            _scan ?? (_scan = new TapCommand(async () =>
            {
                // Same flow as Search, but it navigates to the scan page and tags the event with
                // "scan".
                await NavigationHelper.NavigateToAsync(NavigationHelper.GlobalScanUrl).ConfigureAwait(false);

                Analytics.TrackEvent(new AnalyticsEvent(AnalyticsEventName.SelectContent)
                {
                    { AnalyticsParameter.ItemId, "scan" },
                    { AnalyticsParameter.ContentType, "home" },
                });
            }));

        public string HomeScreenImage
        {
            get => _homeScreenImage;
            set => Set(ref _homeScreenImage, value);
        }

        public string WelcomeText
        {
            get => _welcomeText;
            set => Set(ref _welcomeText, value);
        }

        protected override void WhenEnter()
        {
            ViewModelLocator.NativeUIService.ChangeStatusBar(Device.RuntimePlatform == Device.iOS, true, StyleHelper.BrasaviaWhiteColor);

            // The first entry loads everything. Later entries keep the loaded tiles and rebuild
            // only the Store tile.
            if (!IsLoaded)
            {
                Refresh.Execute(null);
            }
            else
            {
                // Given tiles [A, Store, B], Store sits at index 1. It is removed and a new
                // HomeTileViewModel is inserted at index 1, so the tile is rebuilt while the order
                // stays the same.
                var tileToUse = AppAreas.FirstOrDefault(x => x.TileType == StartPageTileTypeEnum.Store);

                if (tileToUse != null)
                {
                    var index = AppAreas.IndexOf(tileToUse);
                    AppAreas.Remove(tileToUse);

                    tileToUse = new HomeTileViewModel(StartPageTileTypeEnum.Store);
                    AppAreas.Insert(index, tileToUse);
                }
            }
        }

        protected override void WhenLeave()
        {
            ViewModelLocator.NativeUIService.ChangeStatusBar(false, false, StyleHelper.BrasaviaWhiteColor);
        }

        protected override void LanguageChanged()
        {
            // The placeholder reads AppResources, so it must be re-raised. The image is reloaded
            // because its cache key includes the language code.
            RaisePropertyChanged(() => CustomSearchBar_PlaceHolder);
            SetBackgroundImage();
            base.LanguageChanged();
        }

        protected override async Task RefreshAsync(object parameter)
        {
            // The task is not awaited yet, so the customer lookup overlaps the tile-key fetch. It
            // is awaited at the end so its failures still propagate.
            var textTask = UpdateWelcomeTextAsync();
            var tilesKeys = await _appAreaService.GetSelectedTileKeysAsync().ConfigureAwait(false);

            // Select is lazy, so the tile view models are actually created inside ClearAndAdd on
            // the UI thread.
            var viewModels = tilesKeys.Select(x => new HomeTileViewModel(x));

            // After ConfigureAwait(false) this code may be on a pool thread. The bound collection
            // is therefore changed on the UI thread.
            Dispatcher.RunOnUiThread(() =>
            {
                AppAreas.ClearAndAdd(viewModels);
            });

            await textTask.ConfigureAwait(false);
        }

        private void SetBackgroundImage()
        {
            // Fire-and-forget: callers return at once, and any exception is logged rather than
            // rethrown.
            Task.Run(async () =>
            {
                try
                {
                    var cachedAppContentData = await _cache.GetObjectAsync<AppContentModel>(AppContentService.GetCacheKey(Settings.SelectedMarket, Settings.SelectedLanguageCode)).ConfigureAwait(false);
                    if (!string.IsNullOrEmpty(cachedAppContentData?.HomeBackgroundUrl))
                    {
                        // Assigns only when the URL differs, so setting the same value triggers no
                        // reload.
                        if (HomeScreenImage != cachedAppContentData.HomeBackgroundUrl)
                        {
                            Dispatcher.RunOnUiThread(() => HomeScreenImage = cachedAppContentData.HomeBackgroundUrl);
                        }
                    }
                    else
                    {
                        // Fallback to a bundled image named from the uppercased country code. For
                        // a code of "se", Android gets "Appcontent__Homescreen_SE.jpg" and other
                        // platforms get the embedded resource path ending
                        // "Appcontent__Homescreen--SE.jpg".
                        var marketCode = MarketLanguageService.GetCountryCodeForMarket(ViewModelLocator.Settings.SelectedMarket);
                        if (DeviceInfo.Platform.IsAndroid())
                        {
                            Dispatcher.RunOnUiThread(() => HomeScreenImage = $"Appcontent__Homescreen_{marketCode.ToUpper()}.jpg");
                        }
                        else
                        {
                            Dispatcher.RunOnUiThread(() => HomeScreenImage = $"resource://Brasavia.Mobile.App.Assets.Appcontent.Homescreen.Appcontent__Homescreen--{marketCode.ToUpper()}.jpg");
                        }
                    }
                }
                catch (Exception e)
                {
                    Logger.TrackError(e);
                }
            });
        }

        private async Task UpdateWelcomeTextAsync()
        {
            // The customer is read off the UI thread, and only the assignment runs on it. A null
            // customer gives the generic welcome text, otherwise the logged-in text followed by
            // the first name.
            var customer = await Settings.GetCustomerAsync().ConfigureAwait(false);
            Dispatcher.RunOnUiThread(() =>
            {
                if (customer != null)
                {
                    WelcomeText = $"{AppResources.HomeView_LoggedInText} {customer.FirstName}";
                }
                else
                {
                    WelcomeText = AppResources.HomeView_WelcomeText;
                }
            });
        }
    }

    /// <summary>
    /// Carries an image URL to HomeViewModel, which uses it only to decide whether to reload the
    /// background.
    /// </summary>
    public class UpdateHomeScreenImageMessage : MessageBase
    {
        public string ImageUrl { get; }

        public UpdateHomeScreenImageMessage(string imageUrl, object sender) : base(sender)
        {
            ImageUrl = imageUrl;
        }
    }
}
