/*
 * A service id with a quantity; the only constructor takes both values, so none is built without
 * them.
 */
using Newtonsoft.Json;

namespace Brasavia.Mobile.App.Business.Common.Service.WishList
{
    public class ShoppingListServiceRequest
    {
        public ShoppingListServiceRequest(string serviceId, int quantity)
        {
            ServiceId = serviceId;
            Quantity = quantity;
        }

        public string ServiceId { get; set; }
        public int Quantity { get; set; }
    }
}
