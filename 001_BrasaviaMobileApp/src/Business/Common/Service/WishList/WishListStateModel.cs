/*
 * A list of per-article picked states that implements IUserAccountCacheItem; Create starts it
 * empty, so ItemStates is not null.
 */
using System.Collections.Generic;
using Brasavia.Mobile.App.Common.Service.Cache.User;

namespace Brasavia.Mobile.App.Business.Common.Service.WishList
{
	public class WishListStateModel : IUserAccountCacheItem
	{
		public List<WishListItemStateModel> ItemStates { get; set; }

		public static WishListStateModel Create()
		{
			return new WishListStateModel
			{
				ItemStates = new List<WishListItemStateModel>(),
			};
		}
	}
}
