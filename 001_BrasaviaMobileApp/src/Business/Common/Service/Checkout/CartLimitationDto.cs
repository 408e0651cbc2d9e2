/*
 * Carries one cart limitation: an identifier, display text and a read-more link.
 */
namespace Brasavia.Mobile.App.Business.Common.Service.Checkout;

public class CartLimitationDto
{
    public string Identifier { get; set; }
    public string Text { get; set; }
    public string ReadMoreUrl { get; set; }
}
