/*
 * Implements IProductService by answering GetProductAsync from a fixed JSON literal instead of a
 * network call. The product id, market, language, store and cancellation token passed in do not
 * change the result. On every call the literal is deserialized into a ProductDto, and a few of its
 * fields are copied into a new ProductModel.
 */
using Brasavia.Mobile.App.Business.Common.Service.Image;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Brasavia.Mobile.App.Business.Common.Service.Product
{
    public class FakeProductService : IProductService
    {
        public Task<ProductModel> GetProductAsync(int productId, int marketId, string languageCode, int storeId, CancellationToken cancellationToken)
        {
            // JsonConvert with default settings matches the camelCase keys to the PascalCase
            // ProductDto properties without regard to case and skips keys with no matching
            // property, such as languageId, index, image and bestRankingScore. The null
            // isDMPLorderen lands in the nullable IsDMPLorderen, and the properties array fills
            // Properties. Parsing runs again on each call, so every caller gets its own objects.
            var prod = JsonConvert.DeserializeObject<ProductDto>("{\"productId\":2000037787,\"languageId\":\"sv\",\"name\":\"Singlespeed 28\\\" oväxlad\",\"description\":\"<span>Retroinspirerad damcykel med stark stålram samt en bekväm och avslappnad sittställning. Låsförberedd.</span>\",\"descriptionShort\":\"Retroinspirerad damcykel med stark stålram samt en bekväm och avslappnad sittställning.\",\"marketId\":1,\"index\":[\"Cykel\",\"Cykling\",\"Damcykel\",\"Singlespeed\",\" Pendling Pendlingscykel Cykelpendling\"],\"bestPrice\":1499.0000,\"isFromPrice\":false,\"catalogPage\":0,\"news\":false,\"image\":\"271511\",\"isLorderen\":false,\"isDMPLorderen\":null,\"hasTestedArticle\":false,\"bestWarranty\":0,\"isMultiPrice\":false,\"isPriceReduced\":false,\"webHeadingOne\":null,\"webHeadingTitle\":null,\"carIds\":null,\"isSingleArticle\":true,\"properties\":[{\"propertyId\":2100,\"internalName\":\"Fälg\",\"name\":\"Fälg\",\"value\":\"Dubbelbottnad, aluminium\",\"propertyUnitId\":null,\"internalUnitDescription\":null,\"unit\":null},{\"propertyId\":2103,\"internalName\":\"Framgaffel\",\"name\":\"Framgaffel\",\"value\":\"Stål\",\"propertyUnitId\":null,\"internalUnitDescription\":null,\"unit\":null},{\"propertyId\":2169,\"internalName\":\"Växlar\",\"name\":\"Växlar\",\"value\":\"0\",\"propertyUnitId\":null,\"internalUnitDescription\":null,\"unit\":null},{\"propertyId\":2171,\"internalName\":\"Vikt\",\"name\":\"Vikt\",\"value\":\"16\",\"propertyUnitId\":1879,\"internalUnitDescription\":\"kilogram\",\"unit\":\"kg\"},{\"propertyId\":2282,\"internalName\":\"Bakbroms\",\"name\":\"Bakbroms\",\"value\":\"Navbroms\",\"propertyUnitId\":null,\"internalUnitDescription\":null,\"unit\":null},{\"propertyId\":2285,\"internalName\":\"Frambroms\",\"name\":\"Frambroms\",\"value\":\"Fälgbroms\",\"propertyUnitId\":null,\"internalUnitDescription\":null,\"unit\":null},{\"propertyId\":2288,\"internalName\":\"Hjulstorlek\",\"name\":\"Hjulstorlek\",\"value\":\"28\",\"propertyUnitId\":2218,\"internalUnitDescription\":null,\"unit\":\"\\\"\"},{\"propertyId\":2289,\"internalName\":\"Kedja\",\"name\":\"Kedja\",\"value\":\"Rostskyddad\",\"propertyUnitId\":null,\"internalUnitDescription\":null,\"unit\":null},{\"propertyId\":2290,\"internalName\":\"Ram\",\"name\":\"Ram\",\"value\":\"Stål\",\"propertyUnitId\":null,\"internalUnitDescription\":null,\"unit\":null},{\"propertyId\":2291,\"internalName\":\"Ramhöjd\",\"name\":\"Ramhöjd\",\"value\":\"51\",\"propertyUnitId\":2011,\"internalUnitDescription\":null,\"unit\":\"cm\"},{\"propertyId\":2293,\"internalName\":\"Styrlager\",\"name\":\"Styrlager\",\"value\":\"Stål\",\"propertyUnitId\":null,\"internalUnitDescription\":null,\"unit\":null},{\"propertyId\":2295,\"internalName\":\"Vevparti\",\"name\":\"Vevparti\",\"value\":\"Stål\",\"propertyUnitId\":null,\"internalUnitDescription\":null,\"unit\":null},{\"propertyId\":2297,\"internalName\":\"Övrigt\",\"name\":\"Övrigt\",\"value\":\"Stöd, pakethållare, skärmar, rostskyddad kedja, ringklocka, och reflexer.\",\"propertyUnitId\":null,\"internalUnitDescription\":null,\"unit\":null},{\"propertyId\":2298,\"internalName\":\"Vevlager\",\"name\":\"Vevlager\",\"value\":\"Kapslat\",\"propertyUnitId\":null,\"internalUnitDescription\":null,\"unit\":null},{\"propertyId\":2302,\"internalName\":\"Styre/styrstam\",\"name\":\"Styre/styrstam\",\"value\":\"Stål\",\"propertyUnitId\":null,\"internalUnitDescription\":null,\"unit\":null}],\"badges\":[],\"bestRankingScore\":428}");

            // Only six ProductModel members are set: Id, Title, Price, IsNew, IsTested and
            // MainImageUrl. Price widens the decimal to decimal?, so bestPrice 1499.0000 becomes
            // Price 1499.0000. MainImageUrl is built from the product id, so for 2000037787 the
            // path ends in /large/2000037787/1. Description, Properties, Badges and the rest keep
            // their defaults even though the JSON carries a description and properties.
            // Task.FromResult returns an already completed task, so the cancellation token is
            // never observed.
            return Task.FromResult(new ProductModel { Id = prod.ProductId, Title = prod.Name, Price = prod.BestPrice, IsNew = prod.News, IsTested = prod.HasTestedArticle, MainImageUrl = $"https://productimages.example/v1/Image/product/large/{prod.ProductId}/1" });

        }

        public Task<ProductListModel> GetProductsInCategory(int categoryId, int marketId, string languageCode, int storeId, int offset, int numberOfRows, ProductListFilter filter, CancellationToken cancellationToken)
        {
            throw new NotImplementedException();
        }

        public Task<IEnumerable<ArticleModel>> GetProductRecommendations(string articleIdToRecommendOtherProductsFor, int maxItems, int marketId, int storeId, string languageCode, CancellationToken cancellationToken)
        {
            throw new NotImplementedException();
        }

        public Task<ProductModelWithArticles> GetProductWithArticlesAsync(int productId, int marketId, string languageCode, int storeId, CancellationToken cancellationToken)
        {
            throw new NotImplementedException();
        }
    }
}
