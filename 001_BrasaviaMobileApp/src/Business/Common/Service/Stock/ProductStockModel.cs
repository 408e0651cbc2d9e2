/*
 * Stock state of one product in one store as StockService returns it; unlike the article model it
 * has no Area, and GenericId turns the int ProductId into its string form, so 42 becomes "42".
 */
namespace Brasavia.Mobile.App.Business.Common.Service.Stock
{
    public class ProductStockModel : IStockModel
    {
        public string GenericId => ProductId.ToString();

        public int ProductId { get; set; }

        public int StoreId { get; set; } 
       
        public int Quantity { get; set; }

        public int QuantityIndicator { get; set; }

        public string QuantityFormatted { get; set; }

        public System.DateTime? RestockEta { get; set; }

        public System.DateTime? CentralRestockEta { get; set; }

        public bool IsComingSoon { get; set; }

        public string LocationInStore { get; set; }
    }
}
