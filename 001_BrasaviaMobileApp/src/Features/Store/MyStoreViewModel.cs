/*
 * Backs the store page by loading the selected store from the store service each time the page is
 * entered. The results are then pushed on the UI thread into bindable properties: the name, map
 * position and pin, a coordinate label, the decoded description, café text and images, and store
 * images. Its commands open the store selection page, launch driving directions, dial the store or
 * compose an email. NavigateTo, Call and SendEmail read CurrentPosition and Store, which only a
 * completed refresh sets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Brasavia.Mobile.App.Business.Common.Service.Store;
using Brasavia.Mobile.App.Common;
using Brasavia.Mobile.App.Common.Commands;
using Brasavia.Mobile.App.Common.Controls.Map;
using Brasavia.Mobile.App.Common.Controls.Navigation;
using Brasavia.Mobile.App.Common.Controls.Svg;
using Brasavia.Mobile.App.Common.Service.Localization;
using Brasavia.Mobile.App.Common.Service.Settings;
using Flurl.Http;
using Xamarin.Essentials;
using Xamarin.Forms.Maps;

namespace Brasavia.Mobile.App.Features.Store
{
    public class MyStoreViewModel : PageBaseViewModel
    {
        private readonly IStoreService _storeService;

        private CustomPosition _currentPosition;
        private List<Pin> _apPins;
        private StoreModel _store;
        private string _storeName;
        private string _storeDescription;
        private string _cafeText;
        private string _storeCoordinates;
        private bool _hasStoreImages;
        private TapCommand _select;
        private TapCommand _navigateTo;
        private TapCommand _call;
        private TapCommand _sendMail;

        /// <summary>
        /// Each item carries a single path: the main store image first, if there is one, then the
        /// inspiration images in order.
        /// </summary>
        public ObservableRangeCollection<SimpleImageModel> StoreImages { get; }

        /// <summary>
        /// Each item carries two paths, so the view can show café images in pairs. This collection
        /// is refilled only when the loaded store has a café; otherwise it keeps whatever it held
        /// before.
        /// </summary>
        public ObservableRangeCollection<SimpleImageModel> CafeImages { get; }

        public MyStoreViewModel(IStoreService storeService)
        {
            _storeService = storeService;
            CafeImages = new ObservableRangeCollection<SimpleImageModel>();
            StoreImages = new ObservableRangeCollection<SimpleImageModel>();

            Title = AppResources.MyStoreView_Title;
        }

        /// <summary>
        /// Refreshing on every entry means the page reflects the store, market and language
        /// currently held in Settings.
        /// </summary>
        protected override void WhenEnter()
        {
            Refresh.Execute(null);
        }

        protected override void WhenLeave()
        {

        }

        public CustomPosition CurrentPosition
        {
            get => _currentPosition;
            set => Set(ref _currentPosition, value);
        }

        public List<Pin> MapPins
        {
            get => _apPins;
            set => Set(ref _apPins, value);
        }

        public StoreModel Store
        {
            get => _store;
            set => Set(ref _store, value);
        }

        public string StoreName
        {
            get => _storeName;
            set => Set(ref _storeName, value);
        }

        public string StoreDescription
        {
            get => _storeDescription;
            set => Set(ref _storeDescription, value);
        }

        public string CafeText
        {
            get => _cafeText;
            set => Set(ref _cafeText, value);
        }

        public string StoreCoordinates
        {
            get => _storeCoordinates;
            set => Set(ref _storeCoordinates, value);
        }

        public bool HasStoreImages
        {
            get => _hasStoreImages;
            set => Set(ref _hasStoreImages, value);
        }

        /// <summary>
        /// Each command is created on first access and cached in its field, so bindings always get
        /// the same instance.
        /// </summary>
        public TapCommand Select =>
            _select ?? (_select = new TapCommand(async () =>
            {
                await NavigationHelper.NavigateToAsync(NavigationHelper.SelectStoreUrl, true)
                    .ConfigureAwait(false);
            }));

        public TapCommand NavigateTo =>
            _navigateTo ?? (_navigateTo = new TapCommand(async () =>
            {
                // The label shown in the maps app is the prefixed store name, and the coordinates
                // come from the position set during refresh.
                var options = new MapLaunchOptions { NavigationMode = NavigationMode.Driving, Name = StoreName };
                await Xamarin.Essentials.Map.OpenAsync(
                    new Location(CurrentPosition.Position.Latitude, CurrentPosition.Position.Longitude), options)
                    .ConfigureAwait(false);
            }));

        public TapCommand Call =>
            _call ?? (_call = new TapCommand(() =>
            {
                // Failures, including devices without a dialer, are only logged, and the user sees
                // no message.
                try
                {
                    PhoneDialer.Open(Store.Phone);
                }
                catch (FeatureNotSupportedException ex)
                {
                    Logger.TrackError(ex);
                }
                catch (Exception ex)
                {
                    Logger.TrackError(ex);
                }
            }));

        public TapCommand SendEmail =>
            _sendMail ?? (_sendMail = new TapCommand(async () =>
            {
                try
                {
                    // This opens the mail composer with an empty subject and body, addressed only
                    // to the loaded store's email.
                    await Email.ComposeAsync(new EmailMessage
                    {
                        Subject = string.Empty,
                        Body = string.Empty,
                        To = new List<string>{ Store.Email }
                    });
                }
                catch (FeatureNotSupportedException ex)
                {
                    Logger.TrackError(ex);
                }
                catch (Exception ex)
                {
                    Logger.TrackError(ex);
                }
            }));

        /// <summary>
        /// Only FlurlHttpException is caught. In that case a message is shown and the previously
        /// loaded values stay in place, while any other exception propagates to the caller.
        /// </summary>
        protected override async Task RefreshAsync(object parameter)
        {
            StoreModel result = null;
            try
            {
                result = await _storeService
                    .GetAppContentStoreAsync(Settings.SelectedStoreId, Settings.SelectedMarket,
                        Settings.SelectedLanguageCode)
                    .ConfigureAwait(false);
            }
            catch (FlurlHttpException)
            {
                ShowWebServiceExceptionMessage();
                return;
            }

            // From here result is used without a null check, so the service must return a store
            // whenever it does not throw.
            // For the language code "en" the café is never shown, whatever the service reports;
            // this must run before Store is set, as the page's café binding reads HasCafe then.
            if (Settings.SelectedLanguageCode.Equals("en"))
                result.HasCafe = false;

            // After ConfigureAwait(false) the code may resume off the UI thread, so every bound
            // property and collection is updated inside this callback.
            Dispatcher.RunOnUiThread(() =>
            {
                Store = result;
                StoreName = $"Brasavia {result.Name}";

                // Item1 is used as latitude and Item2 as longitude, here, for the pin text below
                // and in NavigateTo.
                CurrentPosition = new CustomPosition(
                    new Position(result.GpsLocation.Item1, result.GpsLocation.Item2), 5);
                var pin = CustomMap.GetStorePin(result);
                MapPins = new List<Pin> { pin };
                StoreCoordinates = $"Lat N {result.GpsLocation.Item1} Lon E {result.GpsLocation.Item2}";

                // The description arrives HTML-encoded; for example, "Caf&eacute; &amp; Bar"
                // becomes "Café & Bar".
                StoreDescription = WebUtility.HtmlDecode(result.Description);
                CafeText = result.CafeIntro;

                if (result.HasCafe)
                {
                    var cafeImages = new List<SimpleImageModel>();
                    // A null image list is treated as empty, which leaves CafeImages cleared.
                    var list = result.CafeImages?.ToList() ?? new List<string>();
                    // The paths are paired two at a time. For five images this gives (0,1), (2,3)
                    // and (4,""): three items, the last with an empty Path2.
                    for (var i = 0; i < list.Count; i = i + 2)
                    {
                        var image1 = list[i];
                        var image2 = string.Empty;
                        if(list.Count > i + 1)
                            image2 = list[i+1];

                        cafeImages.Add(new SimpleImageModel
                        {
                            Path = image1,
                            Path2 = image2
                        });
                    }

                    CafeImages.ClearAndAddOneByOne(cafeImages);
                }

                // An empty or null main image is skipped, so the inspiration images then start the
                // list.
                var storeImages = new List<SimpleImageModel>();
                if (!string.IsNullOrEmpty(result.Image))
                    storeImages.Add(new SimpleImageModel
                    {
                        Path = result.Image
                    });

                if (result.InspirationImages != null && result.InspirationImages.Any())
                    storeImages.AddRange(result.InspirationImages.Select(x => new SimpleImageModel
                    {
                        Path = x
                    }).ToList());
                // This is computed from the local list before the bound collection is filled, so
                // it does not depend on how that fill proceeds.
                HasStoreImages = storeImages.Any();

                StoreImages.ClearAndAddOneByOne(storeImages);
            });
        }
    }
}
