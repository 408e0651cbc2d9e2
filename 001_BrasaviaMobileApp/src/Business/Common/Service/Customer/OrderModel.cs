/*
 * Order as the app holds it, with the same property names as OrderDto but with DeliveryModel,
 * PaymentModel, OrderTotalsModel, OrderLineModel and FriendlyOrderHistoryModel in place of the
 * transfer types. No logic ties the fields together; for example, CanCancel is a stored flag and
 * is not derived from Status.
 */
using System.Collections.Generic;
using System;

namespace Brasavia.Mobile.App.Business.Common.Service.Customer;

public class OrderModel
{
    public string Id { get; set; }
    public string Token { get; set; }
   
    public string DeliveryChangeToken { get; set; }
    
    public int MarketId { get; set; }
    public string Status { get; set; }
    public DateTime CreatedDate { get; set; }
    public string CreatedDateFriendly { get; set; }
    public DeliveryModel Delivery { get; set; }

    public PaymentModel Payment { get; set; }

    public string PreferredLanguage { get; set; }
    
    public string StoreboxReceiptId { get; set; }

    public bool CanCancel { get; set; }
    
    public bool HasArticleToBeAssembledByStorePersonnel { get; set; }

    public OrderTotalsModel OrderTotals { get; set; }

    public IEnumerable<OrderLineModel> OrderLines { get; set; }

    public IEnumerable<FriendlyOrderHistoryModel> OrderHistory { get; set; }
    
}
