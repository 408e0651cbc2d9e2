/*
 * Groups what a checkout order carries: market and language, order id and token, customer contact,
 * reference and user id fields, the order lines and the delivery. It reuses OrderLineDto and
 * DeliveryDto from the customer namespace, so changing those types changes this shape too.
 */
using System.Collections.Generic;
using Brasavia.Mobile.App.Business.Common.Service.Customer;

namespace Brasavia.Mobile.App.Business.Common.Service.Checkout;

public class CheckoutOrderDto
{
    public int MarketId { get; set; }
    public string LanguageId { get; set; }
    public string OrderId { get; set; }
    public string Token { get; set; }
    public string CustomerStoreboxUserId { get; set; }
    public string CustomerReference { get; set; }
    public string CustomerEmail { get; set; }
    public string CustomerPhoneNumber { get; set; }
    public IEnumerable<OrderLineDto> CheckoutOrderLines { get; set; }
    public DeliveryDto Delivery { get; set; }
}
