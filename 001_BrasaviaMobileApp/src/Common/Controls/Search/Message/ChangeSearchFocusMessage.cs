/*
 * Messenger payload that carries the SetFocus flag from a sender, for whatever handles focus on a
 * search control.
 */
namespace Brasavia.Mobile.App.Common.Controls.Search.Message
{
    public class ChangeSearchFocusMessage : GalaSoft.MvvmLight.Messaging.MessageBase
    {
        public bool SetFocus { get; }

        public ChangeSearchFocusMessage(bool setFocus, object sender)
            : base(sender)
        {
            SetFocus = setFocus;
        }
    }
}
