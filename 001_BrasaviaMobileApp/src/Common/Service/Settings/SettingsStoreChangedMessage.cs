/*
 * MvvmLight message with the newly selected store, or null when SettingsService switches to the
 * virtual store.
 */
using GalaSoft.MvvmLight.Messaging;

namespace Brasavia.Mobile.App.Common.Service.Settings
{
    public class SettingsStoreChangedMessage : MessageBase
    {
        public SettingsStoreModel Store { get; }

        public SettingsStoreChangedMessage(object sender, SettingsStoreModel store) : base(sender)
        {
            Store = store;
        }
    }
}
