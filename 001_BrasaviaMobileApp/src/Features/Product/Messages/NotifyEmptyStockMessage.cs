/*
 * Immutable messenger payload of an id and a text, with the sender passed on to MessageBase.
 */
using GalaSoft.MvvmLight.Messaging;

namespace Brasavia.Mobile.App.Features.Product.Messages
{
	public class NotifyEmptyStockMessage : MessageBase
	{
		public NotifyEmptyStockMessage(string id, string text, object sender) : base(sender)
		{
			Id = id;
			Text = text;
		}

		public string Id { get; }
		public string Text { get; }
	}
}
