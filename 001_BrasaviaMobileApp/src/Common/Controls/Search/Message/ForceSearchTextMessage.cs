/*
 * Messenger payload that carries a search string and its sender, for pushing text into a search
 * control.
 */
namespace Brasavia.Mobile.App.Common.Controls.Search.Message
{
    using GalaSoft.MvvmLight.Messaging;

    public class ForceSearchTextMessage : MessageBase
    {
        public string SearchString { get; }

        public ForceSearchTextMessage(string searchString, object sender)
            : base(sender)
        {
            SearchString = searchString;
        }
    }
}
