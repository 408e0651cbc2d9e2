/*
 * Messenger message carrying a cart item count along with the sending object.
 */
using GalaSoft.MvvmLight.Messaging;

namespace Brasavia.Mobile.App.Common.Messages
{
    public class CartUpdatedMessage : MessageBase
    {
        public int Count { get; }

        public CartUpdatedMessage(int count, object sender) : base(sender)
        {
            Count = count;
        }
    }
}
