/*
 * An article number paired with an integer amount, one row per article.
 */
namespace Brasavia.Mobile.App.Business.Common.Service.WishList
{
    public class ShoppingListRowDto
    {
        public string ArticleNumber { get; set; }
        public int Amount { get; set; }
    }
}
