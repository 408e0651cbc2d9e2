/*
 * Holds a localized message explaining why a cart item is not available for the chosen delivery.
 */
using Brasavia.Mobile.App.Common;
using Brasavia.Mobile.App.Common.Extensions;
using Brasavia.Mobile.App.Common.Service.Localization;
using Brasavia.Mobile.App.Features.Checkout.Item.DeliveryOptions;

namespace Brasavia.Mobile.App.Features.Checkout.Item
{
    public class ViolatingArticleViewModel : ListItemMinimalBaseViewModel
    {
        private string _violation;

        public ViolatingArticleViewModel(string violation)
        {
            // Only the over-weight code produces text. Any other violation string leaves Violation
            // null.
            if (violation == "ITEM_EXCEED_MAX_WEIGHT_FOR_DRIVE_IN") Violation = $"{string.Format(AppResources.Checkout_CartItemNotAvailableDueToViolation, AppResources.Checkout_PayAndCollectDriveIn, AppResources.Checkout_ItemExceedMaxWeight)}";
        }

        public string Violation
        {
            get { return _violation; }
            set { Set(ref _violation, value); }
        }
    }
}
