/*
 * Holds the current checkout data in one settable property, with no logic.
 */
namespace Brasavia.Mobile.App.Business.Common.Service.Checkout;

public class CheckoutContext
{
    public NewCheckoutModel CheckoutData { get; set; }
}
