/*
 * Declares the wish-list operations: creating, reading, renaming, clearing and removing lists;
 * adding, editing, picking and removing items by article id; pricing item sets; cache access; PDF
 * export; and migrating an older shopping list.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Brasavia.Mobile.App.Business.Common.Service.Checkout;

namespace Brasavia.Mobile.App.Business.Common.Service.WishList
{
    public interface IWishListService
    {
        Task AddOrUpdateItemAsync(
            Guid? listId,
            string articleId,
            int quantity,
            CancellationToken cancellationToken = default);
        Task<WishListModel> GetListAsync(
            Guid? listId,
            CancellationToken cancellationToken);
        Task<IEnumerable<WishListModel>> GetListsByCustomerIdAsync(
            Guid? customerId,
            CancellationToken cancellationToken);
        /// <summary>
        /// Unlike the other per-list calls, this takes no cancellation token, so a caller cannot
        /// cancel it.
        /// </summary>
        Task<List<WishListItemStateModel>> GetListItemStatesAsync(Guid? listId);
        Task<WishListModel> CreateListAsync(
            string name,
            Guid? customerId,
            CancellationToken cancellationToken = default);
        /// <summary>
        /// Returns a bool result, while the other list changes return a plain task.
        /// </summary>
        Task<bool> RemoveListAsync(
            Guid? listId, 
            CancellationToken cancellationToken);
        Task RenameListAsync(
            Guid? listId,
            string newName,
            CancellationToken cancellationToken);
        Task EditListItemAsync(
            Guid? listId,
            string articleId, 
            int quantity,
            CancellationToken cancellationToken);
        /// <summary>
        /// Sets only the picked flag of one item; EditListItemAsync takes a quantity for the same
        /// list and article pair instead.
        /// </summary>
        Task EditListItemStateAsync(
            Guid? listId,
            string articleId,
            bool isPicked,
            CancellationToken cancellationToken);
        Task RemoveItemAsync(
            Guid? listId, 
            string articleId,
            CancellationToken cancellationToken);
        /// <summary>
        /// Three overloads price items for the same market and language from different inputs: a
        /// string-to-count map, order lines, or request objects.
        /// </summary>
        Task<ShoppingListPriceDto> GetPriceAsync(
            IDictionary<string, int> items,
            int marketId,
            string languageCode,
            CancellationToken cancellationToken);
        Task<ShoppingListPriceDto> GetPriceAsync(
            IEnumerable<OrderLineModel> items,
            int marketId,
            string languageCode,
            CancellationToken cancellationToken);
        Task<ShoppingListPriceDto> GetPriceAsync(
            IEnumerable<ShoppingListRequest> items,
            int marketId,
            string languageCode,
            CancellationToken cancellationToken);
        Task ClearListAsync(
            Guid? listId,
            CancellationToken cancellationToken);
        /// <summary>
        /// None of the three cache members takes a list id or a token; only GetListsUsingCacheAsync
        /// returns lists, and the other two return a bare task.
        /// </summary>
        Task UpdateListsCacheAsync();
        Task InvalidateListsCacheAsync();
        Task<IEnumerable<WishListModel>> GetListsUsingCacheAsync();
        /// <summary>
        /// Returns the PDF as raw bytes; store, language and market are passed separately from the
        /// list itself.
        /// </summary>
        Task<byte[]> GetWishListPdfAsync(
            WishListModel wishList, 
            int storeId, 
            string languageCode, 
            int marketId, 
            CancellationToken cancellationToken);
        /// <summary>
        /// Takes no arguments and returns no result, so a caller learns nothing from it about
        /// whether a migration happened.
        /// </summary>
        Task TryMigrateOldShoppingListAsync();
    }
}
