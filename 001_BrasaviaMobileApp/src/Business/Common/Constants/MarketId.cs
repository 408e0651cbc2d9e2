/*
 * Numeric market ids for four markets, starting at 1, so 0 matches none.
 */
namespace Brasavia.Mobile.App.Business.Common.Constants
{
    public static class MarketId
    {
        public const int Sweden  = 1;
        public const int Norway  = 2;
        public const int Finland = 3;
        public const int Denmark = 4;
    }
}
