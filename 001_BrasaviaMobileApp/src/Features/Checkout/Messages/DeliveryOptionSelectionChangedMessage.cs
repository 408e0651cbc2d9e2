/*
 * Wraps a delivery option and its sender in an MvvmLight message, so the option travels as the
 * payload.
 */
using Brasavia.Mobile.App.Features.Checkout.Item;
using GalaSoft.MvvmLight.Messaging;

namespace Brasavia.Mobile.App.Features.Checkout.Messages
{
    public class DeliveryOptionSelectionChangedMessage : MessageBase
    {
        /// <summary>
        /// Get-only, so it is fixed once the constructor assigns it; null is not rejected.
        /// </summary>
        public DeliveryOptionViewModel DeliveryOption { get; }

        public DeliveryOptionSelectionChangedMessage(DeliveryOptionViewModel deliveryOption, object sender)
            : base(sender)
        {
            DeliveryOption = deliveryOption;
        }
    }
}
