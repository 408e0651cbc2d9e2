/*
 * Messenger message that carries only its sender, sent by AppAreaService after the tile selection
 * is saved.
 */
using GalaSoft.MvvmLight.Messaging;

namespace Brasavia.Mobile.App.Business.Startup.AppAreas.Message
{
    public class AppAreaOrderChangedMessage : MessageBase
    {
        public AppAreaOrderChangedMessage(object sender) : base(sender)
        {
        }
    }
}
