/*
 * Shelf locations from the shelf-location API, one shape per id type: products keyed by int
 * ProductId, articles by string ArticleId with an extra area. StockService groups them by id to
 * attach a location to each stock row.
 */
using Newtonsoft.Json;

namespace Brasavia.Mobile.App.Business.Common.Service.Stock
{
    public class ProductShelfLocationDto
    {
        [JsonProperty("storeId")]
        public int StoreId { get; set; }

        [JsonProperty("ProductId")]
        public int ProductId { get; set; }

        [JsonProperty("location")]
        public string Location { get; set; }
    }

    public class ArticleShelfLocationDto
    {
        [JsonProperty("storeId")]
        public int StoreId { get; set; }

        [JsonProperty("articleId")]
        public string ArticleId { get; set; }

        [JsonProperty("location")]
        public string Location { get; set; }

        [JsonProperty("area")]
        public string Area { get; set; }
    }
}
