/*
 * Carries a saved card, with its sender, through the MvvmLight messenger, so a listener can act on
 * a card-removal request.
 */
using Brasavia.Mobile.App.Business.Common.Service.Customer;
using GalaSoft.MvvmLight.Messaging;

namespace Brasavia.Mobile.App.Features.Profile.Controls.PaymentsDetails.Messages
{
    public class StoreBoxCardRemoveMessage : MessageBase
    {
        public SavedCardDto Card { get; }
        public StoreBoxCardRemoveMessage(SavedCardDto card, object sender) : base(sender)
        {
            Card = card;
        }
    }
}
