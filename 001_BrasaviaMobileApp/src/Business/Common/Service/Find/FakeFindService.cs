using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Brasavia.Mobile.App.Business.Common.Service.Product;

namespace Brasavia.Mobile.App.Business.Common.Service.Find
{
    /// <summary>
    /// Offline search over the product of FakeProductService: it is a hit when the query is empty
    /// or found in its title. From and Take page the hits.
    /// </summary>
    public class FakeFindService : IFindService
    {
        private readonly FakeProductService _productService = new FakeProductService();

        public async Task<SearchResultModel> GetSearchResultAsync(SearchFilter filter, CancellationToken cancellationToken = default)
        {
            var product = await _productService.GetProductAsync(0, 1, filter.LanguageCode, filter.StoreId, cancellationToken).ConfigureAwait(false);
            var hits = new[] { product }
                .Where(p => String.IsNullOrEmpty(filter.Query) || p.Title.IndexOf(filter.Query, StringComparison.CurrentCultureIgnoreCase) >= 0)
                .ToList();

            return new SearchResultModel
            {
                TotalNumberOfHits = hits.Count,
                Products = hits.Skip(filter.From).Take(filter.Take).ToList(),
                Categories = new List<SearchCategoryModel>(),
                FilterGroups = filter.FilterGroups?.ToList() ?? new List<SearchFilterGroup>(),
                Suggestions = Enumerable.Empty<string>()
            };
        }
    }
}
