/*
 * Upper-case string codes for why something was cancelled: by customer, by store, or by expiry.
 */
namespace Brasavia.Mobile.App.Business.Common.Service.Customer
{
    public static class CancelledReason
    {
        public const string CustomerCancelled = "CUSTOMER_CANCELLED";
        public const string StoreCancelled = "STORE_CANCELLED";
        public const string Expired = "EXPIRED";
    }
}
