/*
 * Carries a store's numeric id and name with the sender, both fixed at construction through
 * get-only properties.
 */
using GalaSoft.MvvmLight.Messaging;

namespace Brasavia.Mobile.App.Features.Checkout.Messages
{
    public class StoreSelectionRequestMessage : MessageBase
    {
        public int Id { get; }
        public string Name { get; }

        public StoreSelectionRequestMessage(int id, string name, object sender) : base(sender)
        {
            Id = id;
            Name = name;
        }
    }
}
