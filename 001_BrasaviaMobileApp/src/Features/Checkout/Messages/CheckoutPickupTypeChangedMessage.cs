/*
 * Signals a pickup-type change through its type alone, carrying only the sender.
 */
using GalaSoft.MvvmLight.Messaging;

namespace Brasavia.Mobile.App.Features.Checkout.Messages
{
    public class CheckoutPickupTypeChangedMessage : MessageBase
    {
        public CheckoutPickupTypeChangedMessage(object sender) :
            base(sender)
        {

        }
    }
}
