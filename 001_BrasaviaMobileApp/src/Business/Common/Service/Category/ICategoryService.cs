/*
 * Declares category reads for a language and market: the top-level list, or one category by
 * integer id. Cancellation is optional.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Brasavia.Mobile.App.Business.Common.Service.Category
{
    public interface ICategoryService
    {
        Task<IEnumerable<CategoryModel>> GetMainCategoriesAsync(string languageCode, int marketId, CancellationToken cancellationToken = default);
        Task<CategoryModel> GetCategoryAsync(int categoryId, string languageCode, int marketId,  CancellationToken cancellationToken = default);
    }
}
