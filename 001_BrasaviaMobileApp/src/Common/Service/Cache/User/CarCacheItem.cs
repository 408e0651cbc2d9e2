/*
 * Holds the user's saved cars in the user account cache under the key "Cars".
 */
using System.Collections.Generic;
using Brasavia.Mobile.App.Common.Controls.Car;

namespace Brasavia.Mobile.App.Common.Service.Cache.User
{
    public class CarCacheItem : IUserAccountCacheItem
    {
        public static string CacheKey = "Cars";

        public List<CarItem> Cars { get; set; }

        /// <summary>
        /// The list starts empty rather than null.
        /// </summary>
        public static CarCacheItem Create() => new CarCacheItem { Cars = new List<CarItem> {} };
    }
}
