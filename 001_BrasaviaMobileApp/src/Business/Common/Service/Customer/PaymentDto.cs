/*
 * Payment of an order as a list of parts, each naming a payment method.
 */
using System.Collections.Generic;

namespace Brasavia.Mobile.App.Business.Common.Service.Customer;
public class PaymentDto
{
    public List<PaymentPartDto> PaymentParts { get; set; }
}
