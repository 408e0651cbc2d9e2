/*
 * Maps delivery-group identifier strings to an icon, names, a description and feature flags. It
 * also mutates groups: clearing the selection of every group and its options, and pushing a chosen
 * store or an expected time into a group's store selector. Each mapping matches exact,
 * case-sensitive strings and sends any unknown identifier to its default branch.
 */
using System.Collections.Generic;
using Brasavia.Mobile.App.Common.Service.Localization;

namespace Brasavia.Mobile.App.Features.Checkout.Item.DeliveryOptions
{
    public static class DeliveryGroupHelper
    {
        /// <summary>
        /// PAY_AND_COLLECT and PICKUP share the box icon, and both home-delivery identifiers share
        /// the truck icon. Unknown identifiers get null.
        /// </summary>
        public static string GetIcon(string identifier)
        {
            return identifier switch
            {
                "PAY_AND_COLLECT" => "Icons.icon__box.svg",
                "BRASAVIA_HOME_DELIVERY" => "Icons.icon__truck.svg",
                "HOME_DELIVERY" => "Icons.icon__truck.svg",
                "PICKUP" => "Icons.icon__box.svg",
                _ => null
            };
        }

        /// <summary>
        /// Only PAY_AND_COLLECT is localized; every other value, including unknown ones, comes back
        /// unchanged (for example "PICKUP" returns "PICKUP"). A null identifier falls to the
        /// default branch and returns null.
        /// </summary>
        public static string GetDescriptiveName(string identifier)
        {
            return identifier switch
            {
                "PAY_AND_COLLECT" => AppResources.Checkout_PayAndCollect,
                "BRASAVIA_HOME_DELIVERY" => identifier,
                "HOME_DELIVERY" => identifier,
                "PICKUP" => identifier,
                _ => identifier
            };
        }

        /// <summary>
        /// Returns the same results as GetDescriptiveName for every input.
        /// </summary>
        public static string GetDisplayName(string identifier)
        {
            return identifier switch
            {
                "PAY_AND_COLLECT" => AppResources.Checkout_PayAndCollect,
                "BRASAVIA_HOME_DELIVERY" => identifier,
                "HOME_DELIVERY" => identifier,
                "PICKUP" => identifier,
                _ => identifier
            };
        }

        /// <summary>
        /// Only PAY_AND_COLLECT has a description; every other identifier returns null.
        /// </summary>
        public static string GetDescription(string identifier)
        {
            return identifier switch
            {
                "PAY_AND_COLLECT" => AppResources.Checkout_PayAndCollectDescription,
                "BRASAVIA_HOME_DELIVERY" => null,
                "HOME_DELIVERY" => null,
                "PICKUP" => null,
                _ => null
            };
        }

        /// <summary>
        /// Only PAY_AND_COLLECT offers store selection.
        /// </summary>
        public static bool HasStoreSelector(string identifier)
        {
            return identifier switch
            {
                "PAY_AND_COLLECT" => true,
                "BRASAVIA_HOME_DELIVERY" => false,
                "HOME_DELIVERY" => false,
                "PICKUP" => false,
                _ => false
            };
        }

        /// <summary>
        /// Returns true for the two home-delivery identifiers and PICKUP; PAY_AND_COLLECT and
        /// unknown identifiers return false.
        /// </summary>
        public static bool HasEstimatedDeliveryTimePerOption(string identifier)
        {
            return identifier switch
            {
                "PAY_AND_COLLECT" => false,
                "BRASAVIA_HOME_DELIVERY" => true,
                "HOME_DELIVERY" => true,
                "PICKUP" => true,
                _ => false
            };
        }

        public static void DeselectDeliveryGroups(IEnumerable<DeliveryGroupViewModel> groups)
        {
            // A null collection is a no-op.
            if (groups == null) return;

            foreach (var group in groups)
            {
                // The group flag is cleared first, and then each option inside the group is
                // cleared through DeliveryOptionHelper.
                group.IsSelected = false;
                DeliveryOptionHelper.DeselectDeliveryOptions(group.DeliveryOptions);
            }
        }

        public static void UpdateStoreSelector(DeliveryGroupViewModel group, int selectedStoreId, string selectedStoreName)
        {
            if (group == null) return;
            // Both checks are needed: a group may have the flag set without a selector object. In
            // either case the call does nothing.
            if (group.HasStoreSelector && group.StoreSelector != null)
            {
                group.StoreSelector.SelectedStoreId = selectedStoreId;
                group.StoreSelector.SelectedStoreName = selectedStoreName;
            }
        }

        public static void UpdateStoreSelector(DeliveryGroupViewModel group, string friendlyExpectedDeliveryDateTime, string warning)
        {
            if (group == null) return;

            if (group.HasStoreSelector && group.StoreSelector != null)
            {
                group.StoreSelector.FriendlyExpectedDeliveryDateTime = friendlyExpectedDeliveryDateTime;
                // WarningText is only ever set here, for the closing-soon code. Any other warning,
                // or null, leaves the earlier WarningText in place rather than clearing it.
                if (warning == "IS_CLOSING_SOON")
                {
                    var warningText = $"{AppResources.Checkout_StoreIsClosingSoonPartOneSimple} {AppResources.Checkout_StoreIsClosingSoonPartTwo}";
                    group.StoreSelector.WarningText = warningText;
                }
            }
        }
    }
}
