/*
 * Has the same seven properties as ServiceLine and is used in OrderLineModel.SelectedServices.
 */
namespace Brasavia.Mobile.App.Business.Common.Service.Customer;

public class ServiceLineModel
{
    public string ServiceId { get; set; }
    public string Name { get; set; }
    public int Quantity { get; set; }
    public int QuantityDelivered { get; set; }
    public decimal Price { get; set; }
    public decimal TotalPrice { get; set; }
    public bool PartlyDeliverable { get; set; }
}
