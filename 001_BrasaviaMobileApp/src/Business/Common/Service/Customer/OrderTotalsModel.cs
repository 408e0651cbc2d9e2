/*
 * Same seven decimal totals as OrderTotalsDto. Each is stored as given, and none is computed from
 * the others.
 */
namespace Brasavia.Mobile.App.Business.Common.Service.Customer;

public class OrderTotalsModel
{
    public decimal TotalAmountItems { get; set; }
    public decimal TotalAmountServices { get; set; }
    public decimal TotalDiscountedAmount { get; set; }
    public decimal TotalVAT { get; set; }
    public decimal TotalToPayExVAT { get; set; }
    public decimal TotalToPay { get; set; }
    public decimal TotalToPayExlServices { get; set; }
}
