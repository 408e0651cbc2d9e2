/*
 * Seven decimal totals for an order: items, services, discount, VAT, and the amounts to pay with
 * and without VAT and without services.
 */
namespace Brasavia.Mobile.App.Business.Common.Service.Customer;

public class OrderTotalsDto
{
    public decimal TotalAmountItems { get; set; }
    public decimal TotalAmountServices { get; set; }
    public decimal TotalDiscountedAmount { get; set; }
    public decimal TotalVAT { get; set; }
    public decimal TotalToPayExVAT { get; set; }
    public decimal TotalToPay { get; set; }
    public decimal TotalToPayExlServices { get; set; }
}
