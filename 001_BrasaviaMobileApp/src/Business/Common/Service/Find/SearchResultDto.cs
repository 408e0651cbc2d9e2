/*
 * Shapes that the search API's JSON is deserialized into. SearchResultDto is generic over its
 * document type; FindService uses it with SearchableItemResultDto and reads TotalNumberOfHits,
 * Documents, Categories, Suggestions and Facets. The other classes describe nested parts of a
 * document or of the result: badges, discounts, articles, images, categories and a recursive
 * category tree. They only carry data and hold no logic.
 */
using System.Collections.Generic;

namespace Brasavia.Mobile.App.Business.Common.Service.Find
{
    /// <summary>
    /// T is the document type; it is used for both document lists and for the facets.
    /// </summary>
    public class SearchResultDto<T>
    {
        public string SearchServer { get; set; }
        public int ElapsedMillisecondsSearchService { get; set; }
        public int ElapsedMillisecondsSearchEngine { get; set; }
        public int TotalNumberOfHits { get; set; }
        public int TotalNumberOfLorderenHits { get; set; }
        /// <summary>
        /// FindService maps this list without a null check, so every reply it handles must include
        /// it.
        /// </summary>
        public IEnumerable<T> Documents { get; set; }
        public IEnumerable<T> LorderenDocuments { get; set; }
        public IEnumerable<string> Suggestions { get; set; }
        public IEnumerable<SearchCategory> Categories { get; set; }
        /// <summary>
        /// Each tree node holds its own child nodes, so the category tree can nest to any depth.
        /// </summary>
        public IList<SearchResultTreeItemDto> Tree { get; set; }
        public IEnumerable<AppSearchFacet<T>> Facets { get; set; }
    }

    public class SearchableItemResultDto
    {
        public int Id { get; set; }
        public int ParentId { get; set; }
        public int MasterCategoryId { get; set; }
        public int CategoryId { get; set; }
        public bool IsLorderen { get; set; }
        public bool IsLorderenUniversal { get; set; }
        public string Name { get; set; }
        public string AreaName { get; set; }
        public string CategoryName { get; set; }
        public string GroupingName { get; set; }
        public bool IsFromPrice { get; set; }
        public bool IsMultiPrice { get; set; }
        public string[] Keywords { get; set; }
        public string Description { get; set; }
        public string DescriptionShort { get; set; }
        public bool IsReducedPrice { get; set; }
        public bool IsTested { get; set; }
        public bool IsSingleArticle { get; set; }
        public int StockIndicator { get; set; }
        public string LocationInStore { get; set; }
        public string Store { get; set; }
        public int Warranty { get; set; }
        /// <summary>
        /// Nullable, so a null price in the JSON stays null instead of becoming 0.
        /// </summary>
        public decimal? PriceRaw { get; set; }
        public decimal? Price { get; set; }
        public string Currency { get; set; }
        public string CurrencySymbol { get; set; }
        public bool IsNew { get; set; }
        public bool IsPhasedOut { get; set; }
        public string Status { get; set; }
        public string[] LorderenBrands { get; set; }
        public string[] LorderenModels { get; set; }
        public int[] LorderenIds { get; set; }
        public IEnumerable<SearchBadgeDto> Badges { get; set; }
        public int GrandparentId { get; set; }
        public string GrandparentName { get; set; }
        public decimal? PreviousPriceRaw { get; set; }
        /// <summary>
        /// Unlike PreviousPriceRaw, this is a string, so it is kept as the text received rather
        /// than as a number.
        /// </summary>
        public string PreviousPrice { get; set; }
        public IEnumerable<SearchDiscountDto> Discounts { get; set; }
        public IEnumerable<SearchArticleDto> Articles { get; set; }
        public IEnumerable<SearchImageDto> Images { get; set; }
        public string FirstArticleChild { get; set; }
    }

    /// <summary>
    /// Declares Articles as a list of strings, which hides the base property of SearchArticleDto
    /// items. Code holding the object as a SearchableItemResultDto sees the base property, not this
    /// one.
    /// </summary>
    public class LorderenSearchableItemResultDto : SearchableItemResultDto
    {
        public IEnumerable<string> Articles { get; set; }
    }

    public class SearchBadgeDto
    {
        public int BadgeId { get; set; }
        public string Name { get; set; }
        public int Priority { get; set; }
    }

    public class SearchDiscountDto
    {
        public int DiscountId { get; set; }
        public int Quantity { get; set; }
        public decimal? Price { get; set; }
        public string ArticleId { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
    }

    public class SearchResultTreeItemDto
    {
        public int MasterCategoryId { get; set; }
        public int CategoryId { get; set; }
        public int NumberOfHits { get; set; }
        public string AreaName { get; set; }
        public string CategoryName { get; set; }
        public IEnumerable<SearchResultTreeItemDto> Tree { get; set; }
    }

    public class SearchArticleDto
    {
        public string ArticleId { get; set; }
        public string Name { get; set; }
        public bool IsAccessory { get; set; }
    }

    /// <summary>
    /// Holds up to four image file sizes, keyed by ArticleId, so one document can list images for
    /// several articles.
    /// </summary>
    public class SearchImageDto
    {
        public string ArticleId { get; set; }
        public string SmallImageFile { get; set; }
        public string MediumImageFile { get; set; }
        public string LargeImageFile { get; set; }
        public string XLargeImageFile { get; set; }
    }

    /// <summary>
    /// FindService turns each category into a SearchCategoryModel with ToModel.
    /// </summary>
    public class SearchCategory
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public int ParentId { get; set; }
        public string ParentName { get; set; }
        public int MasterCategoryId { get; set; }
    }
}
