/*
 * Delivery shapes: a chosen option with target postal code and dispatching store, plus grouped
 * options from the delivery endpoint in DTO and app model form. GetDeliveryOptionsAsync passes
 * only PAY_AND_COLLECT groups on to the DeliveryModel mapping.
 */
using System.Collections.Generic;
using Brasavia.Mobile.App.Business.Common.Service.Checkout;

namespace Brasavia.Mobile.App.Business.Common.Service.Checkout
{
    public class DeliveryDto
    {
        public string ToPostalCode { get; set; }

        public DeliveryOptionDto SelectedDeliveryOption { get; set; }

        public int DispatchingStoreId { get; set; }
    }

    public class DeliveryGroupDto
    {
        public string Identifier { get; set; }
        /// <summary>
        /// IsEnabled and IsComingSoon are independent flags; nothing here stops both being set.
        /// </summary>
        public bool IsEnabled { get; set; }
        public bool IsComingSoon { get; set; }
        public IEnumerable<DeliveryOptionDto> DeliveryOptions { get; set; }
    }

    public class DeliveryGroupModel
    {
        public string Identifier { get; set; }
        /// <summary>
        /// Copied from the DTO group; the model adds no rule linking the two flags.
        /// </summary>
        public bool IsEnabled { get; set; }
        public bool IsComingSoon { get; set; }
        public IEnumerable<DeliveryOptionModel> DeliveryOptions { get; set; }
    }

    public class DeliveryModel
    {
        public IEnumerable<DeliveryGroupModel> DeliveryGroups { get; set; }

        public double OrderTotalWeightInKG { get; set; }
    }
}
