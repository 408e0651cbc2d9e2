/*
 * Immutable MVVM Light message that carries an id and a text, with the sender stored by
 * MessageBase.
 */
using GalaSoft.MvvmLight.Messaging;

namespace Brasavia.Mobile.App.Features.Product.Messages
{
	public class AddedToWishListMessage : MessageBase
	{
		public AddedToWishListMessage(string id, string text, object sender) : base(sender)
		{
			Id = id;
			Text = text;
		}

		public string Id { get; }
		public string Text { get; }

	}
}
