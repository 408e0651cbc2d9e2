/*
 * Table-driven checks of three static helpers: licence-plate recognition, splitting a price into
 * whole units and hundredths, and the rounded stock text.
 */
using Brasavia.Mobile.App.Business.Common.Helpers;
using Xunit;

namespace Brasavia.Mobile.App.Tests
{
    public class HelperRulesTests
    {
        /// <summary>
        /// Accepted forms are letters then digits with a space, a hyphen or nothing in between, in
        /// either case, and two letters then five digits, split 3+2 or not. Four letters, or digits
        /// first, are rejected.
        /// </summary>
        [Theory]
        [InlineData("ABC 12D", true)]
        [InlineData("abc-123", true)]
        [InlineData("AB 123 45", true)]
        [InlineData("AB12345", true)]
        [InlineData("ABCD 123", false)]
        [InlineData("12 ABC", false)]
        public void LicensePlate_accepts_only_the_two_plate_forms(string text, bool expected)
        {
            Assert.Equal(expected, LicensePlateHelper.IsLicensePlate(text));
        }

        /// <summary>
        /// Attribute arguments can't be decimal, so prices come in as double? and are cast. Worked:
        /// 12.5 gives ("12", "50"); 12.00 gives an empty fraction; 9.999 rounds up to ("10", "");
        /// null gives two empty strings.
        /// </summary>
        [Theory]
        [InlineData(null, "", "")]
        [InlineData(12.00, "12", "")]
        [InlineData(12.5, "12", "50")]
        [InlineData(9.999, "10", "")]
        public void Price_is_split_into_whole_and_hundredths(double? price, string whole, string hundredths)
        {
            Assert.Equal((whole, hundredths), PriceHelper.GetPrices((decimal?)price));
        }

        /// <summary>
        /// Floored to the leading digit times its power of ten: 1234 gives 1000, 345 gives 300, 27
        /// gives 20. A single digit doesn't follow that pattern: 7 gives "(5+)" and 0 gives "(1+)".
        /// </summary>
        [Theory]
        [InlineData(1234, "(1000+)")]
        [InlineData(345, "(300+)")]
        [InlineData(27, "(20+)")]
        [InlineData(7, "(5+)")]
        [InlineData(0, "(1+)")]
        public void Stock_text_is_floored_to_its_leading_digit(int quantity, string expected)
        {
            Assert.Equal(expected, StockInfoFormatter.FormatStockInfo(quantity, 0));
        }
    }
}
