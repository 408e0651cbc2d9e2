/*
 * Splits an optional price into whole-part and hundredths strings for display, and returns two
 * empty strings when no price is given.
 */
using System;

namespace Brasavia.Mobile.App.Business.Common.Helpers
{
    public static class PriceHelper
    {
        public static (string, string) GetPrices(decimal? nullablePrice)
        {
            if (!nullablePrice.HasValue)
                return (string.Empty, string.Empty);

            // Rounded to the hundredths first, so 9.999 carries into the whole part: ("10", "").
            decimal price = Math.Round(nullablePrice.Value, 2);
            decimal truncateDecimalPrice = Math.Floor(price);
            if (price == truncateDecimalPrice)
            {
                return (((int)truncateDecimalPrice).ToString(), string.Empty);
            }
            else
            {
                // Example: 12.5 gives ("12", "50") and 12.05 gives ("12", "5"). The hundredths
                // have no leading zero. Math.Round rounds midpoints to even here.
                int decimalPrice = (int)((price - truncateDecimalPrice) * 100);
                return (((int)truncateDecimalPrice).ToString(), decimalPrice.ToString());
            }
        }
    }
}
