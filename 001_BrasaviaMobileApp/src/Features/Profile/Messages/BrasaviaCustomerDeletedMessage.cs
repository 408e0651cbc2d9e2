/*
 * A message type that carries only its sender, with no other payload.
 */
using GalaSoft.MvvmLight.Messaging;

namespace Brasavia.Mobile.App.Features.Profile.Messages
{
    public class BrasaviaCustomerDeletedMessage : MessageBase
    {
        public BrasaviaCustomerDeletedMessage(object sender) : base(sender)
        {
        }
    }
}
