/*
 * Capitalizes the first character of a string using current-culture ToUpper and leaves the rest as
 * it is, so "store" becomes "Store". Null or empty input returns an empty string.
 */
using System.Linq;

namespace Brasavia.Mobile.App.Business.Common.Helpers
{
    public static class StringHelper
    {
        public static string FirstCharToUpper(this string input)
        {
            if (string.IsNullOrEmpty(input))
                return string.Empty;

            return input.First().ToString().ToUpper() + input.Substring(1);
        }
    }
}
