using GalaSoft.MvvmLight.Messaging;

namespace Brasavia.Mobile.App.Features.Cart
{
	/// <summary>
	///     Message indicating that a cart item's quantity has been changed.
	/// </summary>
	public class CartItemQuantityChangedMessage : MessageBase
	{
		/// <summary>
		///     Gets the article ID of the item that has been changed.
		/// </summary>
		public string ArticleId { get; }

		/// <summary>
		///     Gets the new quantity.
		/// </summary>
		public int Quantity { get; }

		/// <summary>
		///     Initializes a new instance of the <see cref="CartItemQuantityChangedMessage"/> class.
		/// </summary>
		/// <param name="articleId">The article ID of the item that has been changed.</param>
		/// <param name="quantity">The new quantity.</param>
		/// <param name="sender">The message sender.</param>
		public CartItemQuantityChangedMessage(string articleId, int quantity, object sender)
			: base(sender)
		{
			// The values are set once here and cannot change afterwards, so receivers see the
			// quantity as it was when the message was sent.
			ArticleId = articleId;
			Quantity = quantity;
		}
	}
}
