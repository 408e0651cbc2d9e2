/*
 * Carries a product list filter from the refine popup to the subscribers of this message type on
 * the messenger.
 */
using Brasavia.Mobile.App.Business.Common.Service.Product;
using GalaSoft.MvvmLight.Messaging;

namespace Brasavia.Mobile.App.Features.Find.Filter.Messages
{
    public class ProductFilterMessage : MessageBase
    {
        public ProductListFilter Value { get; }

        public ProductFilterMessage(object sender, ProductListFilter value) : base(sender) => Value = value;
    }
}
