/*
 * Plain data holder for one product as the app shows it. It is built by ToModel calls in
 * ProductService, or directly in FakeProductService. It implements IItemBaseModel, IViewModel and
 * IProductModel so it can be passed wherever those are expected.
 */
using Brasavia.Mobile.App.Business.Common.Constants;
using Brasavia.Mobile.App.Business.Common.Service.Article;
using Brasavia.Mobile.App.Business.Common.Service.Category;
using Brasavia.Mobile.App.Business.Common.Service.Image;
using Brasavia.Mobile.App.Business.Common.Service.Stock;
using Brasavia.Mobile.App.Common;
using System.Collections.Generic;

namespace Brasavia.Mobile.App.Business.Common.Service.Product
{
    public class ProductModel : IItemBaseModel, IViewModel, IProductModel
    {
        public int Id { get; set; }

        public string Description { get; set; }

        public string Title { get; set; }

        /// <summary>
        /// Nullable prices let a product without a price or a previous price keep null instead of
        /// 0.
        /// </summary>
        public decimal? Price { get; set; }

        public decimal? PreviousPrice { get; set; }

        public bool IsTested { get; set; }

        public bool IsPriceReduced { get; set; }

        public bool IsNew { get; set; }

        public bool IsSingleArticle { get; set; }

        public string FirstArticleChild { get; set; }

        public string FirstArticleChildFormatted { get; set; }

        public string CategoryName { get; set; }

        public string MainImageUrl { get; set; }

        public string WebsiteUrl { get; set; }

        /// <summary>
        /// Images holds ImageModel items, separate from the single MainImageUrl string.
        /// </summary>
        public IEnumerable<ImageModel> Images { get; set; }

        public int BestRankingScore { get; set; }

        public IEnumerable<PropertyDto> Properties { get; set; }

        public IEnumerable<BadgeModel> Badges { get; set; }

        // doing these to avoid having to instanciate these lists for instances where they aren't needed
        public IEnumerable<DiscountModel> Discounts { get; set; }

        /// <summary>
        /// A mutable List left null until assigned; GetProductsInCategory hands each ToModel call a
        /// fresh, empty list of this element type.
        /// </summary>
        public List<ProductStockModel> AllStoresStockInfo { get; set; }

        public int ArticleCount { get; set; }
        public int AccessoryCount { get; set; }

        public bool IsPhasedOut { get; set; }
    }
}
