/*
 * Holds one article's id, name and price, keeping the price both as a decimal and as text, plus an
 * accessory flag.
 */
using Brasavia.Mobile.App.Business.Common.Service.Product;

namespace Brasavia.Mobile.App.Business.Common.Service.Lorderen
{
    public class ArticleData
    {
        public string ArticleId { get; set; }
        public string Name { get; set; }
        public decimal PriceRaw { get; set; }
        public string Price { get; set; }
        public bool IsAccessory { get; set; }
    }
}
