/*
 * Shows a product or article list built from JSON handed over through the navigation cache, with
 * no search of its own. UseNavigationCache turns the cached list into item view models, choosing
 * article or product models by the HasArticles query value. Entering the page wires the header
 * callbacks and, on first load, runs Refresh. RefreshAsync loads stock and shelf data for those
 * preset items off the UI thread, then swaps them into Items on the UI thread. A store change
 * after loading reloads stock for the items already shown.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Brasavia.Mobile.App.Business.Common.Service.Product;
using Brasavia.Mobile.App.Business.Common.Service.Stock;
using Brasavia.Mobile.App.Common;
using Brasavia.Mobile.App.Common.Commands;
using Brasavia.Mobile.App.Common.Controls.Stock;
using Brasavia.Mobile.App.Common.Extensions;
using Brasavia.Mobile.App.Features.Find.ListHeader;
using Brasavia.Mobile.App.Features.Product.Item;
using GalaSoft.MvvmLight.Helpers;
using Newtonsoft.Json;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Brasavia.Mobile.App.Features.Product.Sections
{
    [QueryProperty("Title", "title")]
    [QueryProperty("HasArticles", "hasarticles")]
    public class SimpleProductListViewModel : PageBaseViewModel
    {
        private readonly IStockService _stockService;

        /// <summary>
        /// Set only by UseNavigationCache and null until then; UpdateStockAndShelfAsync returns
        /// early on null.
        /// </summary>
        private List<FakeProductItemViewModel> _preSetViewModels;

        public string HasArticles { get; set; }

        public SimpleProductListViewModel(IStockService stockService)
        {
            _stockService = stockService;

            // Created together to avoid redraw (ugly)
            Header = new ProductListHeaderViewModel(null, null);

            // Created here so the view and viewmodel shares the same collection
            Items = new ObservableRangeCollection<FakeProductItemViewModel>();
        }

        protected override void UseNavigationCache(string cachedJson)
        {
            if (string.IsNullOrWhiteSpace(cachedJson)) return;

            // bool.Parse throws unless HasArticles holds "true" or "false" (any case), so the
            // hasarticles query value must be set before a non-empty cache is used.
            if (bool.Parse(HasArticles))
            {
                var cachedProducts = JsonConvert.DeserializeObject<List<ArticleModel>>(cachedJson);
                // Reads the header's selected store, so the store picker must already have a
                // value; each item is bound to that store id.
                _preSetViewModels = cachedProducts.Select(x => new FakeProductItemViewModel(x, Header.StorePicker.Value.Id, true, true)).ToList();
            }
            else
            {
                var cachedProducts = JsonConvert.DeserializeObject<List<ProductModel>>(cachedJson);
                _preSetViewModels = cachedProducts.Select(x => new FakeProductItemViewModel(x, Header.StorePicker.Value.Id, true, true)).ToList();
            }
        }

        public ObservableRangeCollection<FakeProductItemViewModel> Items { get; }

        public ProductListHeaderViewModel Header { get; }

        #region ICommands
        private TapCommand<FakeProductItemViewModel> _selectItem;
        /// <summary>
        /// Created once on first access; a tap runs the tapped item's own NavigateTo command with
        /// no parameter.
        /// </summary>
        public TapCommand<FakeProductItemViewModel> SelectItem => _selectItem ?? (_selectItem = new TapCommand<FakeProductItemViewModel>(productViewModel =>
        {
            productViewModel.NavigateTo.Execute(null);
        }));
        #endregion ICommands

        #region Methods

        protected override void WhenEnter()
        {
            Header.WhenEnter(IsLoaded, new WeakAction(this, Filtering), new WeakAction(this, WhenStoreChanged));

            if (!IsLoaded)
                Refresh.Execute(false);
        }

        private void Filtering()
        {
        }

        protected override void WhenLeave() => Header.WhenLeave();

        #region Update stock

        private void WhenStoreChanged()
        {
            // Before the first load there are no displayed items whose stock could change.
            if (!IsLoaded) return;

            // Runs in the background so the store-change callback returns at once; it updates the
            // collection already displayed, not the cached list.
            Task.Run(async () => await UpdateStockAndShelfAsync(Items).ConfigureAwait(false));
        }

        #endregion Update stock

        #region RefreshData

        protected override async Task RefreshAsync(object parameter)
        {
            if (DeviceInfo.Platform.IsAndroid())
                await Task.Delay(500);

            // With ConfigureAwait(false) the rest may run off the UI thread, which is why the
            // collection change below is dispatched.
            await UpdateStockAndShelfAsync(_preSetViewModels).ConfigureAwait(false);

            // Invoke on UIThread
            Dispatcher.RunOnUiThread(() =>
            {
                // Assing the new items as a cleandup overhead
                Items.ClearAndAdd(_preSetViewModels);
            });
        }
        #endregion RefreshData

        private async Task UpdateStockAndShelfAsync(IEnumerable<FakeProductItemViewModel> items)
        {
            // Covers a cache that never arrived (null) and an empty list, so the helper is only
            // called with items.
            if (items == null || !items.Any())
                return;

            await UpdateStockHelper.UpdateStockAndShelfForFakeProductsAsync(Header.StorePicker.Value.Id, items, _stockService, CancellationToken.None).ConfigureAwait(false);
        }
        #endregion Methods
    }
}
