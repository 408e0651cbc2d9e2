/*
 * App-side order line with article, quantity and chosen services, turned into DTOs by ToDto before
 * API calls. ServiceItemModel has no parameterless constructor, so both service id and quantity
 * must be given.
 */
using System.Collections.Generic;

namespace Brasavia.Mobile.App.Business.Common.Service.Checkout
{
    public class OrderLineModel
    {
        public string ArticleId { get; set; }

        public int Quantity { get; set; }

        public IEnumerable<ServiceItemModel> SelectedServices { get; set; }
    }

    public class ServiceItemModel
    {
        public ServiceItemModel(string serviceId, int quantity)
        {
            ServiceId = serviceId;
            Quantity = quantity;
        }

        public string ServiceId { get; set; }

        public int Quantity { get; set; }
    }
}
