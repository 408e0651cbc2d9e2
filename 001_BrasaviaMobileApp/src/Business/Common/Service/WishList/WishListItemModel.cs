
/*
 * An article id and quantity, the item shape held by WishListModel.
 */
namespace Brasavia.Mobile.App.Business.Common.Service.WishList
{
	public class WishListItemModel
	{
		public string ArticleId { get; set; }
		public int Quantity { get; set; }
	}
}
