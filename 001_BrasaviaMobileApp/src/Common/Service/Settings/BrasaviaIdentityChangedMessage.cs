/*
 * MvvmLight message carrying the new identity and its sender; SettingsService sends null here when
 * the identity is removed.
 */
using Brasavia.Mobile.App.Business.Common.Service.Identity;
using GalaSoft.MvvmLight.Messaging;

namespace Brasavia.Mobile.App.Common.Service.Settings
{
    public class BrasaviaIdentityChangedMessage : MessageBase
    {
        public BrasaviaIdentityModel Identity { get; }

        public BrasaviaIdentityChangedMessage(BrasaviaIdentityModel identity, object sender) : base(sender)
        {
            Identity = identity;
        }
    }
}
