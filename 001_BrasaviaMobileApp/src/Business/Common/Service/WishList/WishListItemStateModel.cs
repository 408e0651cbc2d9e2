/*
 * Records, for each article id, whether that article has been picked.
 */
namespace Brasavia.Mobile.App.Business.Common.Service.WishList
{
	public class WishListItemStateModel
	{
		public string ArticleId { get; set; }

		public bool IsPicked { get; set; }
	}
}
