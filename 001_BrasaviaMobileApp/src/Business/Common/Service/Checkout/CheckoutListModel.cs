/*
 * Describes a set of articles headed for checkout, with quantities keyed by string and the order
 * lines. IsWishList is computed on each read and is true only while WishListId has a value.
 */
using System;
using System.Collections.Generic;
using Brasavia.Mobile.App.Business.Common.Service.Customer;

namespace Brasavia.Mobile.App.Business.Common.Service.Checkout;

public class CheckoutListModel
{
    public Guid? WishListId { get; set; }
    public string WishListName { get; set; }
    public bool IsWishList => WishListId.HasValue;
    public Dictionary<string, int> ArticlesWithQuantity { get; set; }
    public IEnumerable<OrderLineModel> Items { get; set; }
}
