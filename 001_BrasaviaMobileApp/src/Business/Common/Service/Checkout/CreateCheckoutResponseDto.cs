/*
 * Reply to a create-checkout call: success flag, order id, token, payment session, and payment
 * page content as HTML, iframe, iframe URL or script with its provider.
 */
namespace Brasavia.Mobile.App.Business.Common.Service.Checkout
{
    public class CreateCheckoutResponseDto
    {
        public bool Success { get; set; }

        public string OrderId { get; set; }

        public string Token { get; set; }

        public string PaymentSessionId { get; set; }

        public string CheckoutHtml { get; set; }

        public string IFrame { get; set; }

        public string IFrameUrl { get; set; }

        public string Script { get; set; }

        public string PaymentProvider { get; set; }
    }
}
