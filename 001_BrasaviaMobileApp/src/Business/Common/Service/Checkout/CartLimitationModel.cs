/*
 * Has the same three properties as CartLimitationDto, with no logic of its own.
 */
namespace Brasavia.Mobile.App.Business.Common.Service.Checkout;

public class CartLimitationModel
{
    public string Identifier { get; set; }
    public string Text { get; set; }
    public string ReadMoreUrl { get; set; }
}
