/*
 * One service attached to an order line, with ordered and delivered quantities, price, total price
 * and a partly deliverable flag.
 */
namespace Brasavia.Mobile.App.Business.Common.Service.Customer;

public class ServiceLine
{
    public string ServiceId { get; set; }

    public string Name { get; set; }

    public int Quantity { get; set; }

    public int QuantityDelivered { get; set; }

    public decimal Price { get; set; }
    public decimal TotalPrice { get; set; }
    public bool PartlyDeliverable { get; set; }
}
