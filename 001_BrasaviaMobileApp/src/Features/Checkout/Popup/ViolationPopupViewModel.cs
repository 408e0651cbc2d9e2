/*
 * Builds the text for a cart-violation popup by picking a localized warning from a violation key
 * and filling in a store label and an optional weight. The store label is set only when the
 * delivery option identifier is the drive-in one, and for any other option it stays an empty
 * string. Items starts as an empty collection for the popup's article list.
 */
using Brasavia.Mobile.App.Common;
using Brasavia.Mobile.App.Common.Controls.Popup;
using Brasavia.Mobile.App.Common.Service.Localization;
using Brasavia.Mobile.App.Features.Checkout.Item;

namespace Brasavia.Mobile.App.Features.Checkout.Popup
{
    public class ViolationPopupViewModel : PopUpPageBaseViewModel
    {
        public string WarningMessage { get; set; }
        public ObservableRangeCollection<CheckoutOverviewArticleItemViewModel> Items { get; set; }
        public ViolationPopupViewModel(string key, string selectedDeliveryOptionIdentifier, string weight = "")
        {
            Items = new ObservableRangeCollection<CheckoutOverviewArticleItemViewModel>();
            string storeName = "";
            if (selectedDeliveryOptionIdentifier == "BRASAVIA_DRIVE_IN")
            {
                storeName = AppResources.Checkout_PayAndCollectDriveIn;

            }

            // A key that matches no case leaves WarningMessage null.
            switch (key)
            {
                case "ITEM_EXCEED_MAX_WEIGHT_FOR_DRIVE_IN":
                    WarningMessage = string.Format(AppResources.Checkout_CartViolationTooHeavy, storeName);
                    break;
                case "EXCEED_MAX_WEIGHT_FOR_ORDER":
                    WarningMessage = string.Format(AppResources.Checkout_CartViolationOrderTooHeavy, storeName, weight);
                    break;
                case "DANGEROUS_GOODS":
                    WarningMessage = string.Format(AppResources.Checkout_CartViolationDangerousGoods, storeName);
                    break;
                case "NOT_WITHIN_COVERED_DELIVERY_AREA":
                    // This format call gets no arguments, so the store label and weight are not
                    // used for this key.
                    WarningMessage = string.Format(AppResources.Checkout_CartViolationNotWithinCoveredArea);
                    break;
            }
        }
    }
}
