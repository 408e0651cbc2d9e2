/*
 * Static shortcuts to MVVM Light's default messenger for sending, registering and unregistering by
 * message type.
 */
using GalaSoft.MvvmLight.Messaging;
using System;

namespace Brasavia.Mobile.App.Common.Messages
{
    public static class Messenger
    {
        public static void Send<Message>(Message message) where Message : MessageBase
        {
            GalaSoft.MvvmLight.Messaging.Messenger.Default.Send(message);
        }

        /// <summary>
        /// With keepTargetAlive false, only a weak reference to the action's target is kept, so a
        /// recipient can be collected without unregistering.
        /// </summary>
        public static void Register<Message>(object recipient, Action<Message> action, bool keepTargetAlive = false) where Message : MessageBase
        {
            GalaSoft.MvvmLight.Messaging.Messenger.Default.Register(recipient, action, keepTargetAlive);
        }

        public static void Unregister<Message>(object recipient) where Message : MessageBase
        {
            // Removes this recipient's registrations for the given message type only.
            GalaSoft.MvvmLight.Messaging.Messenger.Default.Unregister<Message>(recipient);
        }
    }
}
