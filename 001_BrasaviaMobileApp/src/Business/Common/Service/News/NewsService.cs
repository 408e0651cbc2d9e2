/*
 * Declares news operations by language: all items, categories, items for chosen category ids, and
 * one category's description; every method throws NotImplementedException.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Brasavia.Mobile.App.Business.Common.Service.News
{
    public class NewsService : INewsService
    {
        public Task<IEnumerable<NewsItemModel>> GetAllNewsItemsAsync(string language)
        {
            throw new NotImplementedException();
        }

        public Task<IEnumerable<NewsCategoryModel>> GetNewsCategoriesAsync(string language)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// These methods are not async, so the exception is thrown at the call itself, before any
        /// Task exists, rather than when the result is awaited.
        /// </summary>
        public Task<NewsItemDescription> GetNewsItemDescription(int categoryId, string language)
        {
            throw new NotImplementedException();
        }

        public Task<IEnumerable<NewsItemModel>> GetNewsItemsAsync(IEnumerable<int> categories, string language)
        {
            throw new NotImplementedException();
        }
    }
}
