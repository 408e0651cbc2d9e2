/*
 * Messenger message carrying a text along with its sender to registered recipients.
 */
using GalaSoft.MvvmLight.Messaging;

namespace Brasavia.Mobile.App.Common.Messages
{
    public class ConfirmationMessage : MessageBase
    {
        public string Text { get; }

        public ConfirmationMessage(string text, object sender) : base(sender)
        {
            Text = text;
        }
    }
}
