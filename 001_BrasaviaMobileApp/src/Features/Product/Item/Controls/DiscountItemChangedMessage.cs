/*
 * Messenger payload carrying an article id and a discount quantity, which DiscountItemViewModel
 * sends with itself as sender.
 */
using GalaSoft.MvvmLight.Messaging;

namespace Brasavia.Mobile.App.Features.Product.Item.Controls
{
    public class DiscountItemChangedMessage : MessageBase
    {
        public string ArticleId { get; }

        public int Quantity { get; }

        public DiscountItemChangedMessage(string articleId, int quantity, object sender) : base(sender)
        {
            ArticleId = articleId;
            Quantity = quantity;
        }
    }
}
