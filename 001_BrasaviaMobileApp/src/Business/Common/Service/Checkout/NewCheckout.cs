/*
 * Request and response shapes for starting a checkout, with the response data in DTO and app model
 * form, plus a set of widget URL strings. CreateNewCheckoutAsync sends the request, maps the
 * response and wraps its NewCheckoutData in a CheckoutContext.
 */
using System.Collections.Generic;

namespace Brasavia.Mobile.App.Business.Common.Service.Checkout
{
    public class NewCheckoutRequestDto
    {
        /// <summary>
        /// Overwritten with app by CreateNewCheckoutAsync before posting, so a caller's value is
        /// lost.
        /// </summary>
        public string PointOfSale { get; set; }

        /// <summary>
        /// Overwritten with the version string captured when the service instance was created.
        /// </summary>
        public string ClientVersion { get; set; }

        public CheckoutOrderDto OrderData { get; set; }
    }

    public class NewCheckoutResponseDto
    {
        /// <summary>
        /// The mapped form of this inner object is all that CreateNewCheckoutAsync keeps.
        /// </summary>
        public NewCheckoutDto NewCheckoutData { get; set; }
    }

    public class NewCheckoutDto
    {
        public string OrderId { get; set; }

        public string Token { get; set; }

        public string CheckoutHtml { get; set; }

        public string Iframe { get; set; }

        public string Script { get; set; }

        public string PaymentProvider { get; set; }

        public string CheckoutWebAppBaseUrl { get; set; }

        public string CheckoutWebApiBaseUrl { get; set; }

        public string MerchantConfirmationUrl { get; set; }

        /// <summary>
        /// String-to-string map passed through to the model as received.
        /// </summary>
        public Dictionary<string, string> HtmlUrls { get; set; }
    }

    public class NewCheckoutResponseModel
    {
        public NewCheckoutModel NewCheckoutData { get; set; }
    }

    public class NewCheckoutModel
    {
        public string OrderId { get; set; }

        public string Token { get; set; }

        public string CheckoutHtml { get; set; }

        public string Iframe { get; set; }

        public string Script { get; set; }

        public string PaymentProvider { get; set; }

        public string CheckoutWebAppBaseUrl { get; set; }

        public string CheckoutWebApiBaseUrl { get; set; }

        public string MerchantConfirmationUrl { get; set; }

        public Dictionary<string, string> HtmlUrls { get; set; }
    }

    /// <summary>
    /// Six URL strings carried together; no logic here reads them.
    /// </summary>
    public class WidgetData
    {
        public string MerchantConfirmationUrl { get; set; }

        public string MerchantIntegrityPolicyUrl { get; set; }

        public string MerchantTermsUrl { get; set; }

        public string QliroIntegrityPolicyUrl { get; set; }

        public string QliroInvoiceTermsUrl { get; set; }

        public string QliroTermsUrl { get; set; }
    }
}
