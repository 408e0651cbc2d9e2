/*
 * One payment part, carrying only the name of its payment method.
 */
namespace Brasavia.Mobile.App.Business.Common.Service.Customer;

public class PaymentPartDto
{
    public string PaymentMethod { get; set; }
}
