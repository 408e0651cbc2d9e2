/*
 * Shows a stock count as a rounded-down lower bound with a plus sign in parentheses, such as
 * "(2000+)".
 */
namespace Brasavia.Mobile.App.Business.Common.Helpers
{
    public static class StockInfoFormatter
    {
        public static string FormatStockInfo(int quantity, int quantityIndicator)
        {
            return $"({GetFlooredStock(quantity)}+)";
        }

        /// <summary>
        /// Gets the floored stock quantity as int.
        /// </summary>
        /// <param name="stockQuantity">The stock quantity.</param>
        /// <returns><c>int</c>.</returns>
        private static int GetFlooredStock(int stockQuantity)
        {
            // Worked buckets: 2345 becomes 2000, 345 becomes 300, 47 becomes 40, and any value
            // from 5 to 9 becomes 5. Anything below 5, including zero, becomes 1.
            if (stockQuantity >= 1000)
            {
                return stockQuantity - stockQuantity % 1000;
            }
            if (stockQuantity >= 100)
            {
                return stockQuantity - stockQuantity % 100;
            }
            if (stockQuantity >= 10)
            {
                return stockQuantity - stockQuantity % 10;
            }
            if (stockQuantity >= 5)
            {
                return 5;
            }
            return 1;
        }
    }
}
