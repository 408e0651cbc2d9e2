/*
 * Maps delivery option identifiers to localized display strings and images, formats delivery
 * prices with the selected market's currency code, and decides which options need extra handling.
 * The store and drive-in identifiers get their own texts. Unknown identifiers fall back to the raw
 * identifier for names and to null elsewhere.
 */
using Brasavia.Mobile.App.Common.Commands;
using Brasavia.Mobile.App.Common.Service.Localization;
using System;
using System.Collections.Generic;

namespace Brasavia.Mobile.App.Features.Checkout.Item.DeliveryOptions
{
    public static partial class DeliveryOptionHelper
    {
        /// <summary>
        /// Every branch returns null, so no identifier currently has an image.
        /// </summary>
        public static string GetImage(string identifier)
        {
            switch (identifier)
            {
                case DeliveryOptionIdentifiers.BrasaviaStore:
                    return null;
                case DeliveryOptionIdentifiers.BrasaviaDriveIn:
                    return null;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Unknown identifiers are returned as given, so the UI shows the raw identifier rather
        /// than nothing.
        /// </summary>
        public static string GetDescriptiveName(string identifier)
        {
            switch (identifier)
            {
                case DeliveryOptionIdentifiers.BrasaviaStore:
                    return AppResources.Checkout_PayAndCollectPickupAtStore;
                case DeliveryOptionIdentifiers.BrasaviaDriveIn:
                    return AppResources.Checkout_PayAndCollectDriveIn;
                default:
                    return identifier;
            }
        }

        public static string GetDisplayName(string identifier)
        {
            switch (identifier)
            {
                case DeliveryOptionIdentifiers.BrasaviaStore:
                    return AppResources.Checkout_IWillCollectInStore;
                case DeliveryOptionIdentifiers.BrasaviaDriveIn:
                    return AppResources.Checkout_IWantYouToDeliverToMyCar;
                default:
                    return identifier;
            }
        }

        /// <summary>
        /// For the store option, the pickup-deadline line, preceded by a blank line, is added only
        /// when the estimated time is accurate. Drive-in always joins its two texts with a blank
        /// line between them.
        /// </summary>
        public static string GetDescription(string identifier, bool estimatedTimeNotAccurate)
        {
            switch (identifier)
            {
                case DeliveryOptionIdentifiers.BrasaviaStore:
                    return AppResources.Checkout_WhenYourOrderIsReadyYouCanCollectYourOrder +
                           (estimatedTimeNotAccurate ? "" : System.Environment.NewLine + System.Environment.NewLine +
                           AppResources.Checkout_PickupOrderByLatest);
                case DeliveryOptionIdentifiers.BrasaviaDriveIn:
                    return AppResources.Checkout_DriveInStore +
                           System.Environment.NewLine + System.Environment.NewLine +
                           AppResources.Checkout_DriveInPickUpTime;
                default:
                    return null;
            }
        }

        /// <summary>
        /// A null price yields null and zero yields the no-cost text. Any other value is printed as
        /// is, followed by a space and the currency code of the selected market; for example, 49.5
        /// becomes "49.5 " plus that code.
        /// </summary>
        public static string GetPriceText(decimal? price)
        {
            if (price == 0)
                return AppResources.Checkout_NoCost;

            return price != null
                ? $"{price} {Business.Startup.Market.MarketLanguageService.GetCurrencyCodeForMarket(ViewModelLocator.Settings.SelectedMarket)}"
                : null;
        }

        /// <summary>
        /// Both this and the next check are true only for the non-standard courier identifier.
        /// </summary>
        public static bool ShouldValidateViolationsOnSelection(string identifier)
            => identifier == DeliveryOptionIdentifiers.BringNonStandardCourier;

        public static bool ShouldFetchDeliveriesOnCartChange(string identifier)
            => identifier == DeliveryOptionIdentifiers.BringNonStandardCourier;

        // This should only be done when replacing the full delivery options or adding replacement options to dataset, not when appending for violations etc (meaning on rollback it would be fetched another time instead of this client side deselection which is solely for UX).
        public static void DeselectDeliveryOptions(IEnumerable<DeliveryOptionViewModel> options)
        {
            // A null sequence is ignored instead of throwing.
            if (options == null)
                return;

            foreach (var option in options)
            {
                option.IsSelected = false;
            }
        }
    }
}
