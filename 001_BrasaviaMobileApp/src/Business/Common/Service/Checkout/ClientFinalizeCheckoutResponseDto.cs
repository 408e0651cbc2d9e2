/*
 * Finalize response body that FinalizeAsync maps into FinalizeModel, which has the same property
 * names; IsAlreadyFinalized is taken as the server sends it.
 */
namespace Brasavia.Mobile.App.Business.Common.Service.Checkout
{
    public class ClientFinalizeCheckoutResponseDto
    {
        public string OrderId { get; set; }

        public int MarketId { get; set; }

        public string LanguageId { get; set; }

        public string DeliveryType { get; set; }

        public string TrackOrderUrl { get; set; }

        public string MyOrderDetailsUrl { get; set; }

        public string DeliveryTermsUrl { get; set; }

        public bool IsAlreadyFinalized { get; set; }
    }
}
