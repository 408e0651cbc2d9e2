/*
 * String keys for sort options; price has both ascending and descending keys, while name has only
 * an ascending key.
 */
namespace Brasavia.Mobile.App.Features.Find.SortBy
{
    public static class SortByKey
    {
        public const string Recommended = "SORT_RECOMMENDED";
        public const string Price = "SORT_PRICE_ASC";
        public const string PriceDescending = "SORT_PRICE_DESC";
        public const string Location = "SORT_LOCATION";
        public const string Name = "SORT_NAME_ASC";
    }
}
