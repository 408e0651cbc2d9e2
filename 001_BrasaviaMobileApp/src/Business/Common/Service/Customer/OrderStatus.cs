/*
 * Upper-case string codes for order states, Draft through Cancelled. They are matched as exact
 * strings, not as an enum.
 */
namespace Brasavia.Mobile.App.Business.Common.Service.Customer
{
    public static class OrderStatus
    {
        public const string Draft = "DRAFT";
        public const string New = "NEW";
        public const string Picking = "PICKING";
        public const string Ready = "READY";
        public const string Delivered = "DELIVERED";
        public const string Cancelled = "CANCELLED";
    }
}
