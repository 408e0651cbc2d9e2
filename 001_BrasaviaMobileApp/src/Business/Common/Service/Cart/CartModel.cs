/*
 * Cart kept as a user account cache item under the static key "Cart"; Create returns one with an
 * empty item list, so Items starts non-null.
 */
using Brasavia.Mobile.App.Common.Service.Cache.User;
using System.Collections.Generic;

namespace Brasavia.Mobile.App.Business.Common.Service.Cart
{
    public class CartModel : IUserAccountCacheItem
    {
        public List<CartItemModel> Items { get; set; }

        public static CartModel Create()
        {
            return new CartModel
            {
                Items = new List<CartItemModel>()
            };
        }

        public static string CacheKey = "Cart";
    }
}
