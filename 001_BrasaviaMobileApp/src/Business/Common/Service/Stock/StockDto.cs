/*
 * Raw stock rows from the stock API, one class for int product ids and one for string article ids,
 * otherwise alike. The "returnstockEta" keys fill the RestockEta properties, and both dates stay
 * null when the payload omits them or sends null. A missing quantity or indicator leaves 0.
 * StockService filters these by market for virtual stores and turns each into a stock model.
 */
using System;
using Newtonsoft.Json;

namespace Brasavia.Mobile.App.Business.Common.Service.Stock
{
    public class ProductStockDto
    {
        [JsonProperty("ProductId")]
        public int ProductId { get; set; }

        [JsonProperty("storeId")]
        public int StoreId { get; set; }

        [JsonProperty("quantity")]
        public int Quantity { get; set; }

        [JsonProperty("quantityIndicator")]
        public int QuantityIndicator { get; set; }

        [JsonProperty("returnstockEta")]
        public DateTime? RestockEta { get; set; }

        [JsonProperty("centralReturnstockEta")]
        public DateTime? CentralRestockEta { get; set; }

        [JsonProperty("isComingSoon")]
        public bool IsComingSoon { get; set; }
    }

    public class ArticleStockDto
    {
        [JsonProperty("articleId")]
        public string ArticleId { get; set; }

        [JsonProperty("storeId")]
        public int StoreId { get; set; }

        [JsonProperty("quantity")]
        public int Quantity { get; set; }

        [JsonProperty("quantityIndicator")]
        public int QuantityIndicator { get; set; }

        [JsonProperty("returnstockEta")]
        public DateTime? RestockEta { get; set; }

        [JsonProperty("centralReturnstockEta")]
        public DateTime? CentralRestockEta { get; set; }

        [JsonProperty("isComingSoon")]
        public bool IsComingSoon { get; set; }
    }
}
