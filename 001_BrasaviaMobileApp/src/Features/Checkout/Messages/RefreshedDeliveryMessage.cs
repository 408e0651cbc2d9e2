/*
 * Marks a delivery refresh by its type alone, with only the sender attached.
 */
using GalaSoft.MvvmLight.Messaging;

namespace Brasavia.Mobile.App.Features.Checkout.Messages
{
    public class RefreshedDeliveryMessage : MessageBase
    {
        public RefreshedDeliveryMessage(object sender) :
            base(sender)
        {

        }
    }
}
