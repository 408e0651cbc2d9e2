/*
 * Search data types, in two groups. The first group is wire DTOs. LorderenItemResultDto maps the
 * compact keys of each search hit. AppSearchFacet and AppSearchBucket describe grouped results,
 * with a per-bucket document type and meta type. The second group is app-side models such as
 * SearchResultModel and its filter and category types, which carry no JSON attributes.
 */
using System.Collections.Generic;
using System.Linq;
using Brasavia.Mobile.App.Business.Common.Service.Article;
using Brasavia.Mobile.App.Business.Common.Service.Product;
using Newtonsoft.Json;

namespace Brasavia.Mobile.App.Business.Common.Service.Find
{
    /// <summary>
    /// Each property binds to a short JSON key of one to five characters, so the key strings must
    /// match the server exactly even though the C# names are free to change.
    /// </summary>
    public class LorderenItemResultDto
    {
        [JsonProperty("id")]
        public int Id { get; set; }

        [JsonProperty("pi")]
        public int ParentId { get; set; }

        [JsonProperty("mci")]
        public int MasterCategoryId { get; set; }

        [JsonProperty("ci")]
        public int CategoryId { get; set; }

        [JsonProperty("ir")]
        public bool IsLorderen { get; set; }

        [JsonProperty("iru")]
        public bool IsLorderenUniversal { get; set; }

        [JsonProperty("n")]
        public string Name { get; set; }

        [JsonProperty("a")]
        public string[] Articles { get; set; }

        [JsonProperty("an")]
        public string[] ArticleNames { get; set; }

        [JsonProperty("ap")]
        public string[] ArticleProperties { get; set; }

        /// <summary>
        /// Has no JsonProperty attribute, so it binds by its own name, "AreaName".
        /// </summary>
        public string AreaName { get; set; }

        [JsonProperty("cn")]
        public string CategoryName { get; set; }

        [JsonProperty("gn")]
        public string GroupingName { get; set; }

        [JsonProperty("ifp")]
        public bool IsFromPrice { get; set; }

        [JsonProperty("imp")]
        public bool IsMultiPrice { get; set; }

        [JsonProperty("ke")]
        public string[] Keywords { get; set; }

        [JsonProperty("desc")]
        public string Description { get; set; }

        [JsonProperty("dess")]
        public string DescriptionShort { get; set; }

        [JsonProperty("irp")]
        public bool IsReducedPrice { get; set; }

        [JsonProperty("it")]
        public bool IsTested { get; set; }

        [JsonProperty("isa")]
        public bool IsSingleArticle { get; set; }

        [JsonProperty("si")]
        public int StockIndicator { get; set; }

        [JsonProperty("lis")]
        public string LocationInStore { get; set; }

        [JsonProperty("s")]
        public string Store { get; set; }

        [JsonProperty("e")]
        public int Warranty { get; set; }

        /// <summary>
        /// PriceRaw is the numeric price and Price is its text form; pr2 and p2 form the same pair
        /// for the previous price.
        /// </summary>
        [JsonProperty("pr")]
        public decimal PriceRaw { get; set; }

        [JsonProperty("p")]
        public string Price { get; set; }

        [JsonProperty("c")]
        public string Currency { get; set; }

        [JsonProperty("cs")]
        public string CurrencySymbol { get; set; }

        [JsonProperty("isn")]
        public bool IsNew { get; set; }

        [JsonProperty("isph")]
        public bool IsPhasedOut { get; set; }

        [JsonProperty("st")]
        public string Status { get; set; }

        /// <summary>
        /// Stays null when the key is missing, because only the two attribute lists below get an
        /// empty default.
        /// </summary>
        [JsonProperty("b")]
        public IEnumerable<SearchBadgeDto> Badges { get; set; }

        [JsonProperty("pid")]
        public int GrandparentId { get; set; }

        [JsonProperty("parent")]
        public string GrandparentName { get; set; }

        [JsonProperty("pr2")]
        public decimal PreviousPriceRaw { get; set; }

        [JsonProperty("p2")]
        public string PreviousPrice { get; set; }

        [JsonProperty("de")]
        public IEnumerable<DiscountDto> Discounts { get; set; }

        /// <summary>
        /// Backing field for ArticleAttributes; null until a value is set or first read.
        /// </summary>
        private IEnumerable<SearchLorderenAttributeDto> _articleAttributes;

        [JsonProperty("at")]
        public IEnumerable<SearchLorderenAttributeDto> ArticleAttributes
        {
            // When the field is null, the getter replaces it with an empty sequence and stores it.
            // Callers can then enumerate without a null check, even when the JSON sends "at":
            // null.
            get => _articleAttributes ?? (_articleAttributes = Enumerable.Empty<SearchLorderenAttributeDto>());
            set
            {
                _articleAttributes = value;
            }
        }

        private IEnumerable<SearchLorderenAttributeDto> _modelSpecificAttributes;

        [JsonProperty("msp")]
        public IEnumerable<SearchLorderenAttributeDto> ModelSpecificAttributes
        {
            // Uses the same empty default as ArticleAttributes, for the "msp" key.
            get => _modelSpecificAttributes ?? (_modelSpecificAttributes = Enumerable.Empty<SearchLorderenAttributeDto>());
            set
            {
                _modelSpecificAttributes = value;
            }
        }
    }

    /// <summary>
    /// One name and value pair from a search hit's attribute lists.
    /// </summary>
    public class SearchLorderenAttributeDto
    {
        [JsonProperty("n")]
        public string Name { get; set; }
        [JsonProperty("v")]
        public string Value { get; set; }
    }

    /// <summary>
    /// One facet, meaning an attribute name and its value buckets. The bucket meta is typed as
    /// object, so Newtonsoft leaves it as a JSON token for callers to convert.
    /// </summary>
    public class AppSearchFacet<TDocument>
    {
        [JsonProperty("attributeName")]
        public string Name { get; set; }

        [JsonProperty("values")]
        public IEnumerable<AppSearchBucket<TDocument, object>> Buckets { get; set; }
    }

    /// <summary>
    /// One bucket of a facet or grouping: its value id, name and total hits, some hit documents of
    /// type TDocument, and meta of type TMeta.
    /// </summary>
    public class AppSearchBucket<TDocument, TMeta>
    {
        [JsonProperty("value")]
        public string Id { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        /// <summary>
        /// May be larger than the number of Documents returned.
        /// </summary>
        [JsonProperty("totalHits")]
        public int TotalNumberOfHits { get; set; }

        [JsonProperty("hits")]
        public IEnumerable<TDocument> Documents { get; set; }

        [JsonProperty("attributes")]
        public TMeta Meta { get; set; }

        /// <summary>
        /// Binds to the JSON key "_maxScore", leading underscore included.
        /// </summary>
        [JsonProperty("_maxScore")]
        public double MaxScore { get; set; }
    }

    /// <summary>
    /// Category ids that fit a bucket's TMeta.
    /// </summary>
    public class CategoryBucketMeta
    {
        [JsonProperty("categoryId")]
        public int CategoryId { get; set; }

        [JsonProperty("masterCategoryId")]
        public int MasterCategoryId { get; set; }
    }

    /// <summary>
    /// The assembled search result handed to the app. TotalNumberOfHits is set on its own and does
    /// not have to equal the number of Products.
    /// </summary>
    public class SearchResultModel
    {
        public int TotalNumberOfHits { get; set; }

        public IEnumerable<ProductModel> Products { get; set; }

        public IEnumerable<SearchCategoryModel> Categories { get; set; }

        public IEnumerable<SearchFilterGroup> FilterGroups { get; set; }

        public IEnumerable<string> Suggestions { get; set; }
    }

    /// <summary>
    /// Filter values grouped under one filter id.
    /// </summary>
    public class SearchFilterGroup
    {
        public string Id { get; set; }

        public IEnumerable<SearchFilterValue> Values { get; set; }
    }

    public class SearchFilterValue
    {
        public string Id { get; set; }

        public string Name { get; set; }

        public int Hits { get; set; }

        /// <summary>
        /// Whether the filter value can be selected, stored alongside its hit count.
        /// </summary>
        public bool IsEnabled { get; set; }
    }

    /// <summary>
    /// A category in search results, together with its parent's id and name.
    /// </summary>
    public class SearchCategoryModel
    {
        public int Id { get; set; }

        public string Name { get; set; }

        public int ParentId { get; set; }

        public string ParentName { get; set; }
    }
}
