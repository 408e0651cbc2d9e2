/*
 * Data transfer shapes that Newtonsoft.Json fills from product API responses. ProductDto holds the
 * fields shared by every product payload. AppContentProductDto adds images, articles,
 * recommendations, related products, category path and test information, and it is the type read
 * by the single-product request in ProductService. AppContentListProductDto adds images, a
 * previous price, discounts and counts for list entries. PropertyDto, BadgeDto, ArticleImageDto
 * and ProductTestInformationDto describe the nested items.
 */
using System.Collections.Generic;
using System.Linq;
using Brasavia.Mobile.App.Business.Common.Service.Article;
using Brasavia.Mobile.App.Business.Common.Service.Category;
using Newtonsoft.Json;

namespace Brasavia.Mobile.App.Business.Common.Service.Product
{
    public class ProductDto
    {
        public int ProductId { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }

        public string DescriptionShort { get; set; }

        /// <summary>
        /// BestPrice is non-nullable, so a payload without it reads as 0. BestWarranty,
        /// IsDMPLorderen and the entries of CarIds are nullable and keep null apart from a real
        /// value.
        /// </summary>
        public decimal BestPrice { get; set; }

        public bool IsFromPrice { get; set; }

        public bool News { get; set; }

        public bool IsLorderen { get; set; }

        public bool? IsDMPLorderen { get; set; }

        public bool HasTestedArticle { get; set; }

        public int? BestWarranty { get; set; }

        public bool IsMultiPrice { get; set; }

        public bool IsPriceReduced { get; set; }

        public string WebHeadingOne { get; set; }

        public string WebHeadingTitle { get; set; }

        public int?[] CarIds { get; set; }
        public bool IsSingleArticle { get; set; }

        public string FirstChild { get; set; }

        public IEnumerable<PropertyDto> Properties { get; set; }

        public IEnumerable<BadgeDto> Badges { get; set; }
    }

    public class PropertyDto
    {
        public int PropertyId { get; set; }

        public string Name { get; set; }

        public string Value { get; set; }

        public string Unit { get; set; }

        public string AdditionalFreetextValue { get; set; }

        public int SortOrder { get; set; }

        public string HeaderIdentifier { get; set; }

        public bool IsHeader { get; set; }
    }

    public class BadgeDto
    {
        public int BadgeId { get; set; }

        public string Name { get; set; }

        public int Priority { get; set; }
    }

    public class AppContentProductDto : ProductDto
    {
        public IEnumerable<ArticleImageDto> Images { get; set; }

        public IEnumerable<ArticleDto> Articles { get; set; }

        public IEnumerable<ArticleDto> RecommendedProducts { get; set; }

        /// <summary>
        /// Related products reuse the list-entry shape, so each one carries its own images,
        /// discounts and counts.
        /// </summary>
        public IEnumerable<AppContentListProductDto> RelatedProducts { get; set; }        

        public IEnumerable<CategoryStructureDto> CategoryPath { get; set; }

        public ProductTestInformationDto TestInformation { get; set; }        
    }

    public class AppContentListProductDto : ProductDto
    {
        public IEnumerable<ArticleImageDto> Images { get; set; }

        public decimal? PreviousBestPrice { get; set; }

        /// <summary>
        /// Starts empty, so when the JSON has no discounts key the collection stays an empty
        /// sequence rather than null.
        /// </summary>
        public IEnumerable<DiscountDto> Discounts { get; set; } = Enumerable.Empty<DiscountDto>();

        public int ArticleCount { get; set; }

        public int AccessoryCount { get; set; }
    }

    public class ArticleImageDto
    {
        /// <summary>
        /// One entry per article id, with separate file names for three image sizes.
        /// </summary>
        public string ArticleId { get; set; }

        public string SmallImageFile { get; set; }

        public string LargeImageFile { get; set; }

        public string XLargeImageFile { get; set; }
    }

    public class ProductTestInformationDto
    {
        public string Title { get; set; }
        public string Description { get; set; }
        public string LinkText { get; set; }
        public string LinkUrl { get; set; }
    }
}
