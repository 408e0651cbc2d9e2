/*
 * Signals that checkout should initialize, carrying nothing beyond the sender held by MessageBase.
 */
using GalaSoft.MvvmLight.Messaging;

namespace Brasavia.Mobile.App.Features.Checkout.Messages
{
    public class InitializeCheckoutMessage : MessageBase
    {
        public InitializeCheckoutMessage(object sender) : base(sender)
        {
        }
    }
}
