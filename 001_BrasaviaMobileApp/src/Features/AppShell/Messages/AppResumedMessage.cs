/*
 * Messenger message with no payload beyond the sender given to MessageBase.
 */
using GalaSoft.MvvmLight.Messaging;

namespace Brasavia.Mobile.App.Features.AppShell.Messages
{
	public class AppResumedMessage : MessageBase
	{
		public AppResumedMessage(object sender) : base(sender) { }
	}
}
