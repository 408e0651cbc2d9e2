/*
 * App-side configuration with the same properties as ClientConfigurationResponseDto, returned by
 * GetConfigAsync after the DTO's RequiresZipCode is set to false.
 */
namespace Brasavia.Mobile.App.Business.Common.Service.Checkout
{
    public class ConfigurationModel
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
