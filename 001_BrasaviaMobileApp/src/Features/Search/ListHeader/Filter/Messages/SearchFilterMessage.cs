/*
 * A Messenger payload carrying a SearchFilterContainer. SearchFilterControlViewModel handles it
 * while its view is active.
 */
using GalaSoft.MvvmLight.Messaging;

namespace Brasavia.Mobile.App.Features.Search.ListHeader.Filter.Messages
{
    public class SearchFilterMessage : MessageBase
    {
        public SearchFilterContainer Value { get; }

        public SearchFilterMessage(object sender, SearchFilterContainer value) : base(sender)
        {
            Value = value;
        }
    }
}
