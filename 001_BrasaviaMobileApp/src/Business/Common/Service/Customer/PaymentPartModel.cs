/*
 * Model counterpart of PaymentPartDto, with the same single payment method string.
 */
namespace Brasavia.Mobile.App.Business.Common.Service.Customer;

public class PaymentPartModel
{
    public string PaymentMethod { get; set; }
}
