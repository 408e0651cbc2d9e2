/*
 * A wish list that implements IUserAccountCacheItem; a list without an id counts as local.
 */
using System;
using System.Collections.Generic;
using Brasavia.Mobile.App.Common.Service.Cache.User;

namespace Brasavia.Mobile.App.Business.Common.Service.WishList
{
	public class WishListModel : IUserAccountCacheItem
	{
		public static string CacheKey = "LocalWishList";

		/// <summary>
		/// Create leaves ListId null, so a fresh list reports IsLocal as true until an id is set.
		/// </summary>
		public bool IsLocal => !ListId.HasValue;

		public Guid? ListId { get; set; }

		public string Name { get; set; }

		public List<WishListItemModel> Items { get; set; }

		public static WishListModel Create()
		{
			return new WishListModel
			{
				Name = "Local",
				ListId = null,
				Items = new List<WishListItemModel>(),
			};
		}
	}
}
