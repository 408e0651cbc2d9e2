/*
 * Immutable message that carries an id, a text and its sender through the MVVM Light messenger.
 */
using GalaSoft.MvvmLight.Messaging;

namespace Brasavia.Mobile.App.Features.Product.Messages
{
	public class AddedToCartMessage : MessageBase
	{
		public AddedToCartMessage(string id, string text, object sender) : base(sender)
		{
			Id = id;
			Text = text;
		}

		public string Id { get; }
		public string Text { get; }
	}
}
