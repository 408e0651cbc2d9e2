/*
 * Wraps a delivery group and its sender in an MvvmLight message, so the group travels as the
 * payload.
 */
using Brasavia.Mobile.App.Features.Checkout.Item;
using GalaSoft.MvvmLight.Messaging;

namespace Brasavia.Mobile.App.Features.Checkout.Messages
{
    public class DeliveryGroupSelectionChangedMessage : MessageBase
    {
        /// <summary>
        /// Get-only, so it is fixed once the constructor assigns it; null is not rejected.
        /// </summary>
        public DeliveryGroupViewModel DeliveryGroup { get; }

        public DeliveryGroupSelectionChangedMessage(DeliveryGroupViewModel deliveryGroup, object sender)
            : base(sender)
        {
            DeliveryGroup = deliveryGroup;
        }
    }
}
