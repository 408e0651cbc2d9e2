/*
 * Declares news lookups by language: items for chosen category ids or all items, the category
 * list, and a description per category. None of them takes a cancellation token.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Brasavia.Mobile.App.Business.Common.Service.News
{
    public interface INewsService
    {
        Task<IEnumerable<NewsItemModel>> GetNewsItemsAsync(IEnumerable<int> categories, string language);
        Task<IEnumerable<NewsItemModel>> GetAllNewsItemsAsync(string language);
        Task<IEnumerable<NewsCategoryModel>> GetNewsCategoriesAsync(string language);
        Task<NewsItemDescription> GetNewsItemDescription(int categoryId, string language);
    }
}
