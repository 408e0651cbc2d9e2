/*
 * Scanner screen for Code 128 barcodes that pass the BrasaviaIdHelper check: each barcode is
 * looked up through the find service for the selected store and language, and the first matching
 * product's page is opened. ProcessBarcodeAsync returns true only when a product was found; no
 * match or an error gives false.
 */
using Brasavia.Mobile.App.Business.Common.Helpers;
using Brasavia.Mobile.App.Business.Common.Service.Find;
using Brasavia.Mobile.App.Common.Controls.Navigation;
using Brasavia.Mobile.App.Common.Scan;
using Brasavia.Mobile.App.Common.Service.Localization;
using Brasavia.Mobile.App.Common.Service.Logging;
using System.Linq;
using System.Threading.Tasks;

namespace Brasavia.Mobile.App.Features.Search.Scan
{
    public class ScanViewModel : ScanViewModelBase
    {
        private readonly IFindService _findService;

        public ScanViewModel(IFindService findService) : base(BarCodeType.Code128Code)
        {
            _findService = findService;
            Title = AppResources.ScanView_Title;
        }

        protected override bool Validate(string barcode)
        {
            return BrasaviaIdHelper.IsBrasaviaId(barcode);
        }

        protected override void WhenEnter()
        {
            base.WhenEnter();
            Dispatcher.RunOnUiThread(() =>
            {
                // IsLoaded is set on the UI thread after the base entry logic has run.
                IsLoaded = true;
            });
        }

        protected override async Task<bool> ProcessBarcodeAsync(string barcode)
        {
            try
            {
                // From = 0 with Take = 1 asks for just the top match, since only the first product
                // is used.
                var result = await _findService.GetSearchResultAsync(new SearchFilter
                {
                    StoreId = Settings.SelectedStoreId,
                    LanguageCode = Settings.SelectedLanguageCode,
                    Query = barcode,
                    From = 0,
                    Take = 1
                })
                    .ConfigureAwait(false);

                // A null result, a null product list and an empty list all count as no match.
                if (result?.Products?.Any() == true)
                {
                    Dispatcher.RunOnUiThread(async () =>
                    {
                        var product = result.Products.First();
                        Analytics.Track(
                            $"Scanned found {product.Id} for barcode [{barcode}]",
                            AnalyticsAreas.Developer,
                            AnalyticsSeverity.Normal);

                        product.AllStoresStockInfo = null;
                        await NavigationHelper.NavigateToProductPageAsync(product).ConfigureAwait(false);
                    });
                    // Returns true as soon as navigation is queued on the UI thread, without
                    // waiting for it to finish.
                    return true;
                }
            }
            catch (Flurl.Http.FlurlHttpException)
            {
                // HTTP errors show the web-service message; other exceptions show the generic
                // failure.
                ShowWebServiceExceptionMessage();
            }
            catch (System.Exception)
            {
                await ShowFailure();
            }

            return false;
        }
    }
}
