/*
 * Same shape as PaymentDto, but holding PaymentPartModel items instead.
 */
using System.Collections.Generic;

namespace Brasavia.Mobile.App.Business.Common.Service.Customer;
public class PaymentModel
{
    public List<PaymentPartModel> PaymentParts { get; set; }
}
