/*
 * Cart item type that adds no members of its own: its three constructors pass the article id,
 * quantity and optional selected services straight to the base request.
 */
using Brasavia.Mobile.App.Business.Common.Service.WishList;
using System.Collections.Generic;

namespace Brasavia.Mobile.App.Business.Common.Service.Cart
{
    public class CartItemModel : ShoppingListRequest
    {
        public CartItemModel() { }

        public CartItemModel(string articleId, int quantity)
            : base(articleId, quantity)
        {
        }

        /// <summary>
        /// The services list goes to the base unchanged; this class does not check it.
        /// </summary>
        public CartItemModel(string articleId, int quantity, List<ShoppingListServiceRequest> selectedServices)
            : base(articleId, quantity, selectedServices)
        {
        }
    }
}
