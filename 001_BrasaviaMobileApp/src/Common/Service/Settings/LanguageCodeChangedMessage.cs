/*
 * MvvmLight message with the new language code; SettingsService sends an empty string when user
 * settings are cleared.
 */
using GalaSoft.MvvmLight.Messaging;

namespace Brasavia.Mobile.App.Common.Service.Settings
{
    public class LanguageCodeChangedMessage:MessageBase
    {
        public string LanguageCode { get; }

        public LanguageCodeChangedMessage(string languageCode, object sender): base(sender)
        {
            LanguageCode = languageCode;
        }
    }
}
