/*
 * Implements ICategoryService with both methods throwing NotImplementedException. Any code given
 * this type fails on its first category request. It keeps no state and makes no calls.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Brasavia.Mobile.App.Business.Common.Service.Category
{
    public class FakeCategoryService : ICategoryService
    {
        public Task<IEnumerable<CategoryModel>> GetMainCategoriesAsync(string languageCode, int marketId, CancellationToken cancellationToken = default)
        {
            throw new NotImplementedException();
        }

        public Task<CategoryModel> GetCategoryAsync(int categoryId, string languageCode, int marketId, CancellationToken cancellationToken = default)
        {
            throw new NotImplementedException();
        }
    }
}
