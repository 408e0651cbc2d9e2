/*
 * Formats a price with two decimals, drops a zero fraction and appends an optional currency code.
 */
namespace Brasavia.Mobile.App.Common.Extensions
{
    public static class PriceExtensions
    {
        public static string ToPriceString(this decimal price, string currencyCode = null)
        {
            // N2 uses the current culture, so the decimal mark may be a comma or a period, which
            // is why both endings are checked.
            var response = price.ToString("N2");
            if (response.EndsWith(",00"))
            {
                response = response.Replace(",00", "");
            }
            else if (response.EndsWith(".00"))
            {
                response = response.Replace(".00", "");
            }

            // For example, 12.00 with "NOK" gives "12 NOK", while a code containing a hyphen is
            // appended with no space.
            if (!string.IsNullOrWhiteSpace(currencyCode))
            {
                response += (currencyCode.Contains("-") ? "" : " ") + currencyCode;
            }

            return response;
        }
    }
}
