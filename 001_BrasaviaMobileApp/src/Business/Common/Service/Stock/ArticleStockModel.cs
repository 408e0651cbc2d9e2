/*
 * Stock state of one article in one store, which StockService returns after joining stock data
 * with an optional shelf location; GenericId exposes the string ArticleId unchanged as the
 * IStockModel identifier.
 */
namespace Brasavia.Mobile.App.Business.Common.Service.Stock
{
    public class ArticleStockModel : IStockModel
    {
        public string GenericId => ArticleId;

        public string ArticleId { get; set; }

        public int StoreId { get; set; }

        public int Quantity { get; set; }

        public int QuantityIndicator { get; set; }

        public string QuantityFormatted { get; set; }

        public System.DateTime? RestockEta { get; set; }

        public System.DateTime? CentralRestockEta { get; set; }

        public bool IsComingSoon { get; set; }

        public string LocationInStore { get; set; }

        public string Area { get; set; }
    }
}
