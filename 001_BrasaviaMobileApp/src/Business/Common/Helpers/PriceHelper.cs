using System;

namespace Brasavia.Mobile.App.Business.Common.Helpers
{
    public static class PriceHelper
    {
        /// <summary>
        /// Splits a price into whole and hundredths parts, e.g. 12.5 gives ("12", "50") and 12.00
        /// gives ("12", "").
        /// </summary>
        public static (string, string) GetPrices(decimal? nullablePrice)
        {
            if (!nullablePrice.HasValue)
                return (string.Empty, string.Empty);

            decimal truncateDecimalPrice = Math.Floor(nullablePrice.Value);
            if (nullablePrice.Value == truncateDecimalPrice)
            {
                return (((int)truncateDecimalPrice).ToString(), string.Empty);
            }
            else
            {
                // The cents are rounded, so 9.999 gives ("9", "100") rather than carrying into the
                // whole part.
                int decimalPrice = (int)Math.Round((nullablePrice.Value - truncateDecimalPrice) * 100, 0);
                return (((int)truncateDecimalPrice).ToString(), decimalPrice.ToString());
            }
        }
    }
}
