/*
 * Loads the category tree for a language and market from the categories API and turns it into view
 * models. The tree and a flat index by id sit in static fields, so every instance shares them.
 * Each public method takes the one-slot semaphore, calls LoadCategoryTreeAsync, copies the static
 * reference into a local and releases the lock before building models. A later reload for another
 * key therefore cannot change data a call already holds. Only one language/market pair is kept at
 * a time, and asking for another clears it and fetches again.
 */
using Brasavia.Mobile.App.Business.Common.Constants;
using Brasavia.Mobile.App.Business.Common.Helpers;
using Brasavia.Mobile.App.Common.Extensions;
using Brasavia.Mobile.App.Common.Service.Cache;
using Brasavia.Mobile.App.Common.Service.Logging;
using Flurl;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;


namespace Brasavia.Mobile.App.Business.Common.Service.Category
{
    public class CategoryService : ICategoryService
    {
        readonly IErrorLoggerService _logger;
        readonly ILocalMachineCache _cache;
        readonly string _categoriesApiBaseUrl;

        /// <summary>
        /// Key of the tree now held in the static fields, built by MakeCacheKey; a different key on
        /// the next load clears both collections.
        /// </summary>
        static string _categoryTreeCacheKey;
        static IEnumerable<CategoryStructureDto> _categoryTree;
        /// <summary>
        /// Every category at any depth, by CategoryId, filled by the recursive Add;
        /// GetCategoryAsync finds sub-levels through it.
        /// </summary>
        static IDictionary<int, CategoryStructureDto> _categoryLookup;
        /// <summary>
        /// Initial and maximum count 1, so only one caller at a time runs LoadCategoryTreeAsync and
        /// touches the static fields.
        /// </summary>
        static readonly SemaphoreSlim _categoryTreeLock = new SemaphoreSlim(1, 1);

        public CategoryService(IErrorLoggerService logger, ILocalMachineCache cache)
        {
            _logger = logger;
            _cache = cache;
            _categoriesApiBaseUrl = BrasaviaApiHelper.CATEGORIES_API_BASE_URL;
        }

        public async Task<IEnumerable<CategoryModel>> GetMainCategoriesAsync(string languageCode, int marketId, CancellationToken cancellationToken = default)
        {
            try
            {
                await _categoryTreeLock.WaitAsync(cancellationToken).ConfigureAwait(false);
                IEnumerable<CategoryStructureDto> tree;
                try
                {
                    await LoadCategoryTreeAsync(languageCode, marketId, cancellationToken).ConfigureAwait(false);
                    tree = _categoryTree;
                }
                finally
                {
                    _categoryTreeLock.Release();
                }

                // Select is deferred, so the models are built when the caller enumerates, from
                // the tree loaded by this call.
                return tree.Select(c => new CategoryModel
                {
                    Id = c.CategoryId.ToString(),
                    Name = c.Name
                });
            }
            catch (Exception e)
            {
                // Also receives failures LoadCategoryTreeAsync has already logged, and
                // cancellation while waiting on the lock.
                _logger.TrackError(e, false);
                throw;
            }
        }

        public async Task<CategoryModel> GetCategoryAsync(int categoryId, string languageCode, int marketId, CancellationToken cancellationToken = default)
        {
            // The wait and the load sit outside the try below, so load failures are logged only
            // inside LoadCategoryTreeAsync, and a cancelled wait is not logged.
            await _categoryTreeLock.WaitAsync(cancellationToken).ConfigureAwait(false);
            IDictionary<int, CategoryStructureDto> lookup;
            try
            {
                await LoadCategoryTreeAsync(languageCode, marketId, cancellationToken).ConfigureAwait(false);
                lookup = _categoryLookup;
            }
            finally
            {
                _categoryTreeLock.Release();
            }

            try
            {
                // Throws KeyNotFoundException for an unknown id, which the catch logs and
                // rethrows.
                var category = lookup[categoryId];

                // A child is kept only if HaveArticles is 1 or it has children of its own:
                // HaveArticles 0 with no children is dropped, while HaveArticles 0 with two
                // children stays with HasSubCategories true. Kept children are sorted by Name and
                // filtered only when enumerated. A null SubCategories on the DTO leaves the
                // model's SubCategories null, not the default empty list.
                var categoryModel = new CategoryModel
                {
                    Id = category.CategoryId.ToString(),
                    Name = category.Name,
                    SubCategories = category.SubCategories?.Where(c => c.HaveArticles == 1 || c.SubCategories != null && c.SubCategories.Any())
                                                    .Select(c => new SubCategoryModel
                                                    {
                                                        Id = c.CategoryId.ToString(),
                                                        Name = c.Name,
                                                        HasSubCategories = c.SubCategories != null && c.SubCategories.Any()
                                                    })
                                                    .OrderBy(c => c.Name)
                };

                return categoryModel;
            }
            catch (Exception e)
            {
                _logger.TrackError(e, false);
                throw;
            }
        }

        private string MakeCacheKey(string languageCode, int market)
        {
            // For example, ("en", 3) gives "en/3".
            return $"{languageCode}/{market}";
        }

        /// <summary>
        /// Callers must hold _categoryTreeLock, because this reads and replaces the shared static
        /// fields.
        /// </summary>
        async Task LoadCategoryTreeAsync(string languageCode, int marketId, CancellationToken cancellationToken)
        {
            try
            {
                if (MakeCacheKey(languageCode,marketId) != _categoryTreeCacheKey)
                {
                    _categoryTree = null;
                    _categoryLookup = null;
                }

                // A held tree is reused only when both collections are set.
                if (_categoryTree != null && _categoryLookup != null)
                    return;

                // Set before the fetch; if the fetch throws, a collection is still null, so the
                // next call with the same key fetches again.
                _categoryTreeCacheKey = MakeCacheKey(languageCode, marketId);

                // Requests the base URL plus v1/Category/tree/{languageCode}/{marketId}/true
                // through the local machine cache with CacheDuration.Long.
                _categoryTree = await _categoriesApiBaseUrl
                    .AppendPathSegments("v1/Category/tree", languageCode, marketId, "true")
                    .GetCachedJsonAsync<IEnumerable<CategoryStructureDto>>(_cache, CacheDuration.Long, cancellationToken)
                    .ConfigureAwait(false);

                _categoryLookup = new Dictionary<int, CategoryStructureDto>();

                foreach (var category in _categoryTree)
                    Add(category);

                // Depth-first walk that registers every node: root 1 with child 2, whose child is
                // 3, yields keys 1, 2 and 3.
                void Add(CategoryStructureDto category)
                {
                    // Dictionary.Add throws ArgumentException if a CategoryId appears twice
                    // anywhere in the tree.
                    _categoryLookup.Add(category.CategoryId, category);

                    if (category.SubCategories is null || !category.SubCategories.Any())
                        return;

                    foreach (var sub in category.SubCategories)
                        Add(sub);
                }
            }
            catch (Exception e)
            {
                _logger.TrackError(e, false);
                throw;
            }
        }
    }
}
