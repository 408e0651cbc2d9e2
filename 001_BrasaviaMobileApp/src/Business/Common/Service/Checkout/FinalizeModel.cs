/*
 * Result of FinalizeAsync; a null return instead means an exception other than FlurlHttpException
 * was logged.
 */
namespace Brasavia.Mobile.App.Business.Common.Service.Checkout
{
    public class FinalizeModel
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
