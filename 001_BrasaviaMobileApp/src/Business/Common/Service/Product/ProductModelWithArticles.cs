/*
 * Extends ProductModel with the product's articles, recommended articles, related products,
 * category path and test information; GetProductWithArticlesAsync in ProductService returns this
 * type.
 */
using System.Collections.Generic;
using Brasavia.Mobile.App.Business.Common.Service.Stock;
using Brasavia.Mobile.App.Business.Common.Service.Category;

namespace Brasavia.Mobile.App.Business.Common.Service.Product
{
    public class ProductModelWithArticles: ProductModel
    {
        public IEnumerable<ArticleModel> Articles { get; set; }
        public IEnumerable<ArticleModel> RecommendedArticles { get; set; }
        public IEnumerable<ProductModel> RelatedProducts { get; set; }      
        public IEnumerable<CategoryShortModel> CategoryPath { get; set; }
        public ProductTestInformationDto TestInformation { get; set; }

    }
}
