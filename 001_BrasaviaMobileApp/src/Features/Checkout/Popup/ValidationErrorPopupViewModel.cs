/*
 * Turns a validation error key into a localized warning message and holds an initially empty
 * collection of article item view models for the popup to show. Both properties are plain
 * auto-properties that raise no change notification of their own.
 */
namespace Brasavia.Mobile.App.Features.Checkout.Popup
{
    using Common;
    using Common.Controls.Popup;
    using Common.Service.Localization;
    using Item;
    using Xamarin.Forms;

    public class ValidationErrorPopupViewModel : PopUpPageBaseViewModel
    {
        public ValidationErrorPopupViewModel(string key)
        {
            Items = new ObservableRangeCollection<CheckoutOverviewArticleItemViewModel>();

            // Keys match exactly and case-sensitively. ARTICLE_NOT_FOUND falls back to the general
            // message, and any other key, null included, leaves WarningMessage null.
            switch (key)
            {
                case "HAS_ZERO_STOCK_QUANTITY":
                    WarningMessage = AppResources.Checkout_CartErrorHasZeroStockQuantity;
                    break;
                case "STORE_STOCK_QUANTITY_EXCEEDED":
                    WarningMessage = AppResources.Checkout_CartErrorIsReducedToStoreStockQuantity;
                    break;
                case "ALLOWED_STOCK_QUANTITY_EXCEEDED":
                    WarningMessage = AppResources.Checkout_CartErrorIsReducedToAllowedStockQuantity;
                    break;
                case "IS_SERVICE_PACKAGE":
                    WarningMessage = AppResources.Checkout_CartErrorIsServicePackage;
                    break;
                case "ARTICLE_NOT_FOUND":
                    WarningMessage = AppResources.Checkout_CartErrorGeneral;
                    break;
                default:
                    break;
            }
        }

        public ObservableRangeCollection<CheckoutOverviewArticleItemViewModel> Items { get; set; }

        public string WarningMessage { get; set; }
    }
}
