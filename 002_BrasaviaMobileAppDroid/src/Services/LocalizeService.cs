/*
 * Sets the .NET culture for the calling thread only. It reports the Android default locale as a
 * .NET-style culture name, e.g. Java's "pt_BR" becomes "pt-BR".
 */
using System.Globalization;
using System.Threading;
using Java.Util;
using JavaLocale = Java.Util.Locale;
using Xamarin.Forms.Internals;

namespace Brasavia.Mobile.App.Droid.Services
{
    [Preserve(AllMembers = true)]
    public class LocalizeService : Common.Service.Localization.ILocalizeService
    {
        public void SetLocale(CultureInfo ci)
        {
            Thread.CurrentThread.CurrentCulture = ci;
            Thread.CurrentThread.CurrentUICulture = ci;
        }

        public string GetCurrentCultureInfo()
        {
            var netLanguage = "en";

            var androidLocale = JavaLocale.Default;

            netLanguage = androidLocale.ToString().Replace("_", "-");

            return netLanguage;
        }
    }
}
