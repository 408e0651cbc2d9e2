/*
 * Defines the article API's response shapes: ArticleDto plus its nested discount, chemical
 * classification and service entries. ArticleService reads these from the single-article GET and
 * the multi-article POST, and then passes each one through ToModel. PropertyDto and BadgeDto come
 * from the Product namespace. Apart from two computed flags, every member is a plain settable
 * property filled by JSON deserialization.
 */
using Brasavia.Mobile.App.Business.Common.Service.Product;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Brasavia.Mobile.App.Business.Common.Service.Article
{
    public class ArticleDto
    {
        public IEnumerable<PropertyDto> Properties { get; set; }

        public string ArticleId { get; set; }
        public string LanguageId { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// Nullable value types let an absent or null JSON value stay null rather than becoming 0
        /// or false.
        /// </summary>
        public decimal? Price { get; set; }
        public decimal? PriceExVat { get; set; }
        public decimal? PreviousPrice { get; set; }
        public bool IsPriceReduced { get; set; }
        public int MarketId { get; set; }
        public bool IsLorderen { get; set; }
        public int? Warranty { get; set; }
        public string Grouping { get; set; }
        public string Status { get; set; }
        public bool IsLorderenUniversal { get; set; }
        public string DangerousGoods { get; set; }
        public decimal? Weight { get; set; }
        public decimal? Height { get; set; }
        public decimal? Width { get; set; }
        public decimal? Depth { get; set; }
        public bool? IsAccessory { get; set; }
        public bool? SpecialDelivery { get; set; }
        public bool? NotToBeSoldInWebShop { get; set; }
        public bool? News { get; set; }
        public bool? Tested { get; set; }
        /// <summary>
        /// This is true when Discounts has at least one element. It is computed on every read, and
        /// Enumerable.Any throws ArgumentNullException when Discounts is null.
        /// </summary>
        public bool IsMultiPrice => Discounts.Any();
        public bool IsFrostSensitive { get; set; }
        public decimal? UnitPrice { get; set; }
        public string Unit { get; set; }
        public int ProductId { get; set; }
        public IEnumerable<DiscountDto> Discounts { get; set; }
        /// <summary>
        /// Computed the same way as IsMultiPrice, with the same exception when Discounts is null.
        /// </summary>
        public bool HasDiscounts => Discounts.Any();
        public IEnumerable<BadgeDto> Badges { get; set; }
        public IEnumerable<ServiceDto> Services { get; set; }
        public bool HasService { get; set; }
        public int RankingScore { get; set; }
        public string Description { get; set; }
        public Dictionary<string, IEnumerable<string>> Models { get; set; }
        /// <summary>
        /// Each classification carries its phrases and image strings as separate collections, and
        /// either may be null if the response omits it.
        /// </summary>
        public IEnumerable<ChemicalClassificationDto> ChemicalClassification { get; set; }
        public decimal? Vat { get; set; }
        public bool IsAssemblyRequiredByPersonnel { get; set; }
        public bool HasMyBrasaviaDiscount { get; set; }
        public string CategoryHierarchy { get; set; }
        public bool HasMaxQuantity { get; set; }
        public int MaxQuantity { get; set; }
    }

    public class DiscountDto
    {
        public int DiscountId { get; set; }
        public int Quantity { get; set; }
        public decimal Price { get; set; }
        public string ArticleId { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
    }

    public class ChemicalClassificationDto
    {
        public string Type { get; set; }
        public string SignalWord { get; set; }
        public IEnumerable<ChemicalClassificationPhraseDto> Phrases { get; set; }
        public IEnumerable<string> Images { get; set; }
    }

    public class ChemicalClassificationPhraseDto
    {
        public string ArticleId { get; set; }
        public string PhraseType { get; set; }
        public string Code { get; set; }
        public string Description { get; set; }
        public string LanguageId { get; set; }
        public string ProductType { get; set; }
    }

    /// <summary>
    /// A service's prices are nullable, as on the article, so a service without a price
    /// deserializes with null values rather than zero.
    /// </summary>
    public class ServiceDto
    {
        public string ServiceId { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public decimal? Price { get; set; }
        public decimal? PriceExVAT { get; set; }
        public decimal? VAT { get; set; }
        public bool AffectsPickupTime { get; set; }
        public bool ServiceCanBeCombined { get; set; }
    }
}
