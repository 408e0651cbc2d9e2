/*
 * Reads the current culture as a string and sets the locale from a CultureInfo.
 */
using CultureInfo = System.Globalization.CultureInfo;

namespace Brasavia.Mobile.App.Common.Service.Localization
{
    public interface ILocalizeService
    {
        string GetCurrentCultureInfo();
        void SetLocale(CultureInfo cultureInfo);
    }
}
