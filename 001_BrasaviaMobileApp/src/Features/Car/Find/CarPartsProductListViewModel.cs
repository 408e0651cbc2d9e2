/*
 * Loads the parts that fit one car within one category, adds stock for the chosen store, and shows
 * them grouped under headers. Shell query parameters set the category and title.
 * UseNavigationCache restores the car context from cached JSON, and RefreshAsync, ForCarText and
 * LicensePlateNumber all depend on that context. WhenEnter starts the first RefreshAsync, which
 * fetches products, wraps them as rows, updates stock, builds the grouped list and swaps it into
 * Items on the UI thread. A store change reruns only the stock update on the rows already in
 * Items, and tapping a row opens its product page.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Brasavia.Mobile.App.Business.Common.Service.Image;
using Brasavia.Mobile.App.Business.Common.Service.Lorderen;
using Brasavia.Mobile.App.Business.Common.Service.Stock;
using Brasavia.Mobile.App.Common;
using Brasavia.Mobile.App.Common.Commands;
using Brasavia.Mobile.App.Common.Controls.Navigation;
using Brasavia.Mobile.App.Common.Extensions;
using Brasavia.Mobile.App.Common.Service.Localization;
using Brasavia.Mobile.App.Features.Product.Item;
using Brasavia.Mobile.App.Features.Store.Popup;
using Flurl.Http;
using GalaSoft.MvvmLight.Helpers;
using Newtonsoft.Json;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Brasavia.Mobile.App.Features.Car.Find
{
    /// <summary>
    /// Shell copies the "id", "categoryname" and "title" query parameters into these properties
    /// when the page is reached.
    /// </summary>
    [QueryProperty(nameof(CategoryId), "id")]
    [QueryProperty(nameof(CategoryName), "categoryname")]
    [QueryProperty(nameof(Title), "title")]
    public class CarPartsProductListViewModel : PageBaseViewModel
    {
        private readonly IStockService _stockService;
        private readonly ILorderenService _lorderenService;
        private readonly IProductImageService _productImageService;
        /// <summary>
        /// Filled only from the navigation cache JSON; it supplies the license plate and is passed
        /// as-is to the product lookup.
        /// </summary>
        private LorderenContext _lorderenContext;

        private string _categoryName;
        private TapCommand<ILorderenProductListItem> _selectItem;

        public CarPartsProductListViewModel(IStockService stockService,
            ILorderenService lorderenService,
            IProductImageService productImageService)
        {
            _lorderenService = lorderenService;
            _productImageService = productImageService;
            _stockService = stockService;

            StorePicker = new SelectStorePickerViewModel();
            Items = new ObservableRangeCollection<ILorderenProductListItem>();
        }

        public SelectStorePickerViewModel StorePicker { get; }
        public ObservableRangeCollection<ILorderenProductListItem> Items { get; }
        public string CategoryId { get; set; }

        public string CategoryName
        {
            get => _categoryName;
            set
            {
                // Query values arrive URL-encoded, so "Brake%20pads" or "Brake+pads" is stored as
                // "Brake pads".
                value = WebUtility.UrlDecode(value);
                Set(ref _categoryName, value);
            }

        }

        private string _forCarText;
        public string ForCarText
        {
            get => _forCarText;
            set => Set(ref _forCarText, value);
        }
        protected override void UseNavigationCache(string cachedModelJson)
        {
            // The store is synced before the early return, so the picker is current even when no
            // cached model exists.
            StorePicker.SetStore(Settings.SelectedStore);
            if (string.IsNullOrWhiteSpace(cachedModelJson))
                return;

            _lorderenContext = JsonConvert.DeserializeObject<LorderenContext>(cachedModelJson);

            // With no plate the text stays empty; otherwise it is the localized prefix, a space
            // and the plate.
            ForCarText = string.IsNullOrEmpty(_lorderenContext.LicensePlate) ? "" : AppResources.CarPartsProductListView_To + " " + _lorderenContext.LicensePlate;
        }

        public TapCommand<ILorderenProductListItem> SelectItem =>
            _selectItem ?? (_selectItem = new TapCommand<ILorderenProductListItem>(async listItem =>
            {
                // Header rows are not product rows and do nothing when tapped.
                if (!(listItem is LorderenProductItemViewModel itemToNavigateTo))
                {
                    return;
                }
                var lorderenModel = itemToNavigateTo.LorderenModel;
                //Fetch all stores so that it always are updated.
                lorderenModel.AllStoresStockInfo = itemToNavigateTo.Product.StockAndStore
                    .GetStockAndLocation().Cast<ProductStockModel>().ToList();
                // Requests the "large" image for the current market and sets it on the model the
                // product page receives.
                lorderenModel.MainImageUrl = _productImageService.GetProductImageUrl(lorderenModel.Id, Settings.SelectedMarket, "large");

                await NavigationHelper
                    .NavigateToLorderenProductPageAsync(lorderenModel, LicensePlateNumber)
                    .ConfigureAwait(false);
            }));

        protected override void WhenEnter()
        {
            // WeakAction holds this view model through a weak reference, so the picker's callback
            // does not keep the page alive.
            StorePicker.WhenEnter(IsLoaded, new WeakAction(this, WhenStoreChanged));
            // Only the first entry loads data; later entries keep the list and rely on store
            // changes for stock updates.
            if (!IsLoaded)
                Refresh.Execute(null);
        }

        private void WhenStoreChanged()
        {
            // These rows are already bound in Items, so the stock helper is told to work on the UI
            // thread; RefreshAsync passes false because its rows are not bound yet.
            Task.Run(async () =>
            {
                //Update stock only - prices does not change.
                await UpdateStoreAsync(Items, true).ConfigureAwait(false);
            });
        }

        protected override void WhenLeave()
        {
            StorePicker.WhenLeave();
        }

        /// <summary>
        /// Reads through _lorderenContext, so it has a value only after UseNavigationCache
        /// deserialized a context.
        /// </summary>
        public string LicensePlateNumber => _lorderenContext.LicensePlate;

        protected override async Task RefreshAsync(object parameter)
        {
            var itemsToAdd = new List<ILorderenProductListItem>();
            Stopwatch sw = null;
            // Timing runs only on Android, where it pads the load to at least 500 ms further down.
            if (DevicePlatformExtensions.IsAndroid(DeviceInfo.Platform)) sw = Stopwatch.StartNew();
            IEnumerable<LorderenProductModel> items;
            try
            {
                // The store id comes from the picker, not from Settings, and the call cannot be
                // cancelled.
                items = await _lorderenService
                    .GetLorderenProducts(_lorderenContext, CategoryId, Settings.SelectedMarket, StorePicker.Value.Id, Settings.SelectedLanguageCode, CancellationToken.None)
                    .ConfigureAwait(false);
            }
            catch (FlurlHttpException)
            {
                // On an HTTP failure a message is shown and Items keeps its previous contents.
                ShowWebServiceExceptionMessage();
                sw?.Stop();
                return;
            }

            var itemsList = items.Select(p =>
                    new LorderenProductItemViewModel(p, LicensePlateNumber, Settings.SelectedStoreId, true, true))
                .ToList();

            // Stock is filled in before the rows reach Items, so no bound row is changed later.
            await UpdateStoreAsync(itemsList, false).ConfigureAwait(false);

            var grouped = itemsList.GroupBy(x => x.IsLorderenUniversal);

            // OrderBy on the bool key puts car-specific (false) before universal (true). Three
            // specific and two universal parts give SpecificHeader, s1, s2, s3, UniversalHeader,
            // u1, u2; a group with no parts gets no header.
            foreach (var groupset in grouped.OrderBy(x => x.Key))
            {
                if (groupset.Key)
                {
                    itemsToAdd.Add(new LorderenProductUniversalHeaderViewModel());
                }
                else
                {
                    itemsToAdd.Add(new LorderenProductSpecificHeaderViewModel());
                }

                itemsToAdd.AddRange(groupset.ToList());
            }

            // Waits out the rest of 500 ms: after 320 ms it waits 180 ms, and after 700 ms it
            // waits 0.
            if (DevicePlatformExtensions.IsAndroid(DeviceInfo.Platform)) await Task.Delay((int)Math.Max(500 - sw.ElapsedMilliseconds, 0), CancellationToken.None);
            Dispatcher.RunOnUiThread(() =>
            {
                // Items is bound to the view, so it is replaced on the UI thread in one call.
                Items.ClearAndAdd(itemsToAdd);
            });
        }

        private async Task UpdateStoreAsync(IEnumerable<ILorderenProductListItem> items, bool onUiThread)
        {
            // Nothing is updated while the page is inactive.
            if (!IsActive)
            {
                return;
            }

            // Headers are filtered out first, so only product rows reach the cast to
            // LorderenProductItemViewModel.
            var products = items
                .Where(x => x.ListItemType == LorderenProductListItemEnum.Item)
                .Cast<LorderenProductItemViewModel>()
                .Select(y => y.Product);
            await Common.Controls.Stock.UpdateStockHelper.UpdateStockAndShelfForProductsAsync(StorePicker.Value.Id, products, _stockService, CancellationToken.None, onUiThread).ConfigureAwait(false);
        }
    }
}
