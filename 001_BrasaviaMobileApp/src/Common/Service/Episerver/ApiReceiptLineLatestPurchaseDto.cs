/*
 * One purchased line: an item code and a quantity that may be fractional.
 */
namespace Brasavia.Mobile.App.Common.Service.Episerver
{
    public class ApiReceiptLineLatestPurchaseDto
    {
        public string ItemCode { get; set; }
        public double Quantity { get; set; }
    }
}
