/*
 * JSON shape of the checkout configuration read by GetConfigAsync, which sets RequiresZipCode to
 * false before ToModel maps it.
 */
namespace Brasavia.Mobile.App.Business.Common.Service.Checkout
{
    public class ClientConfigurationResponseDto
    {
        public bool RequiresZipCode { get; set; }
        public string TrackOrderUrl { get; set; }
        public string MyOrderDetailsUrl { get; set; }
        public string DeliveryTermsUrl { get; set; }
        public string PhoneCountryCode { get; set; }
        public string CurrencyCode { get; set; }
        public string MarketShortName { get; set; }
    }
}
