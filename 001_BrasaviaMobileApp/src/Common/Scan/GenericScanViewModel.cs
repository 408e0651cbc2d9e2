/*
 * Scan screen that accepts any Interleaved 2 of 5 barcode. It stores the barcode in the navigation
 * cache under the key passed in the navigation query, then navigates back.
 */
using System.Threading.Tasks;
using Brasavia.Mobile.App.Common.Controls.Navigation;
using Xamarin.Forms;

namespace Brasavia.Mobile.App.Common.Scan
{
    [QueryProperty(nameof(CacheKeyToUse), "cacheKeyToUse")]
    [QueryProperty(nameof(Title), "title")]
    public class GenericScanViewModel : ScanViewModelBase
    {
        public string CacheKeyToUse { get; set; }

        public GenericScanViewModel() : base(BarCodeType.Interleaved2Of5Code)
        {
        }

        /// <summary>
        /// Every value passes validation.
        /// </summary>
        protected override bool Validate(string value) => true;

        /// <summary>
        /// Always returns true, so no code scanned here is ever recorded as bad.
        /// </summary>
        protected override async Task<bool> ProcessBarcodeAsync(string barcode)
        {
            NavigationHelper.AddStringToNavigationCache(CacheKeyToUse, barcode);

            await NavigationHelper.NavigateBackAsync(true).ConfigureAwait(false);
            return true;
        }

        protected override void WhenEnter()
        {
            base.WhenEnter();

            // Set on the UI thread after the base class has reset the scan state and turned the
            // camera on.
            Dispatcher.RunOnUiThread(() => { IsLoaded = true; });
        }
    }
}
