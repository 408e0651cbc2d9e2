/*
 * Delivery options response; GetDeliveryOptionsAsync filters DeliveryGroups down to supported
 * groups before mapping.
 */
using System.Collections.Generic;

namespace Brasavia.Mobile.App.Business.Common.Service.Checkout
{
    public class ClientDeliveryResponseDto
    {
        public IEnumerable<DeliveryGroupDto> DeliveryGroups { get; set; }

        public double OrderTotalWeightInKG { get; set; }
    }
}
