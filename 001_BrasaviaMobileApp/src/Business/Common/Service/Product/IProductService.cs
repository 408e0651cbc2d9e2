/*
 * Declares the product contracts. A shared shape covers listable items with price, badges and
 * discounts, and a richer product shape extends it. The service returns either one product with
 * its articles or one page of a category.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Brasavia.Mobile.App.Business.Common.Service.Image;
using Brasavia.Mobile.App.Business.Common.Service.Stock;
using Brasavia.Mobile.App.Common;

namespace Brasavia.Mobile.App.Business.Common.Service.Product
{
    /// <summary>
    /// Shared by listable items: image, current and previous price, a reduced-price flag, badges,
    /// discounts and a site link. Price and PreviousPrice are nullable, so either may be absent.
    /// </summary>
    public interface IItemBaseModel : IViewModel
    {
        string MainImageUrl { get; set; }
        decimal? Price { get; set; }
        decimal? PreviousPrice { get; set; }
        bool IsPriceReduced { get; set; }
        IEnumerable<BadgeModel> Badges { get; set; }
        IEnumerable<DiscountModel> Discounts { get; set; }

        /// <summary>
        /// Indicates if the articles has been tested by Bil &amp; MC.
        /// </summary>
        bool IsTested { get; set; }

        string WebsiteUrl { get; set; }
    }

    /// <summary>
    /// Extends the item shape with full product detail: text, images, properties, stock for all
    /// stores, and counts of articles and accessories.
    /// </summary>
    public interface IProductModel : IItemBaseModel
    {
        int AccessoryCount { get; set; }
        List<ProductStockModel> AllStoresStockInfo { get; set; }
        int ArticleCount { get; set; }
        int BestRankingScore { get; set; }
        string CategoryName { get; set; }
        string Description { get; set; }
        string FirstArticleChild { get; set; }
        string FirstArticleChildFormatted { get; set; }
        int Id { get; set; }
        IEnumerable<ImageModel> Images { get; set; }
        bool IsNew { get; set; }
        bool IsSingleArticle { get; set; }
        IEnumerable<PropertyDto> Properties { get; set; }
        string Title { get; set; }

        /// <summary>
        /// Indicates that a product will disappear in the near future
        /// </summary>
        bool IsPhasedOut { get; set; }
    }

    public interface IProductService
    {
        Task<ProductModelWithArticles> GetProductWithArticlesAsync(int productId, int marketId, string languageCode, int storeId, CancellationToken cancellationToken);
        /// <summary>
        /// Returns one page of a category: offset and numberOfRows pick the window, and filter
        /// narrows it further.
        /// </summary>
        Task<ProductListModel> GetProductsInCategory(int categoryId, int marketId, string languageCode, int storeId, int offset, int numberOfRows, ProductListFilter filter, CancellationToken cancellationToken);
    }
}
