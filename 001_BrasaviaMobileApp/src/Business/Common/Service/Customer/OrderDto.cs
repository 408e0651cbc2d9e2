/*
 * Transfer shape of an order: identifiers and tokens, market, status, and the creation date in
 * both raw and friendly form. It nests the delivery, payment and totals, plus the order lines and
 * history. OrderModel uses the same property names, with model types in place of the DTO types.
 */
using System.Collections.Generic;
using System;

namespace Brasavia.Mobile.App.Business.Common.Service.Customer;

public class OrderDto
{
    public string Id { get; set; }
    public string Token { get; set; }
   
    public string DeliveryChangeToken { get; set; }
    
    public int MarketId { get; set; }
    public string Status { get; set; }
    public DateTime CreatedDate { get; set; }
    public string CreatedDateFriendly { get; set; }
    public DeliveryDto Delivery { get; set; }

    public PaymentDto Payment { get; set; }

    public string PreferredLanguage { get; set; }
    
    public string StoreboxReceiptId { get; set; }

    public bool CanCancel { get; set; }
    
    public bool HasArticleToBeAssembledByStorePersonnel { get; set; }

    public OrderTotalsDto OrderTotals { get; set; }

    public IEnumerable<OrderLineDto> OrderLines { get; set; }

    public IEnumerable<FriendlyOrderHistoryDto> OrderHistory { get; set; }
    
}
