using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Brasavia.Mobile.App.Business.Common.Service.Cart
{
    /// <summary>
    /// Keeps the local cart. Adding a line adds to its quantity; updating a line sets its quantity.
    /// </summary>
    public interface ICartService
    {
        /// <summary>
        /// Fetches the current cart from storage (or from previous memory).
        /// </summary>
        Task<CartModel> GetCartAsync(CancellationToken cancellationToken);

        /// <summary>
        /// Gets the number of items in the cart
        /// </summary>
        Task<int> GetCartItemsCountAsync(CancellationToken cancellationToken = default);

        /// <summary>
        /// Adds the specified item and quantity to the cart.
        /// If the item already exists it adds <paramref name="quantity"/> to the existing quantity.
        /// </summary>
        Task AddItemAsync(string articleId, int quantity, CancellationToken cancellationToken);

        /// <summary>
        /// Adds items to the cart
        /// If the item already exists it adds <paramref name="items.Item2"/> to the existing quantity.
        /// </summary>
        Task AddItemsAsync(IEnumerable<(string id, int quantity)> items, CancellationToken cancellationToken);

        /// <summary>
        /// Adds the specified item and quantity to the cart.
        /// If the item already exists it sets the quantity to <paramref name="quantity"/>.
        /// </summary>
        Task AddOrUpdateItemAsync(string articleId, int quantity, CancellationToken cancellationToken);

        /// <summary>
        /// Adds the specified item and quantity to the cart.
        /// If the item already exists it sets the quantity to <paramref name="items.quantity"/>.
        /// </summary>
        Task AddOrUpdateItemsAsync(IEnumerable<(string id, int quantity)> items, CancellationToken cancellationToken);

        /// <summary>
        /// Removes the specified item from the cart.
        /// If the item doesn't exist nothing happens.
        /// </summary>
        Task RemoveItemAsync(string articleId, CancellationToken cancellationToken);

        /// <summary>
        /// Add the specified service to the specified item's list of services.
        /// If the item doesn't exist or it be the specified service, this method does nothing.
        /// </summary>
        Task AddServiceAsync(string articleId, string serviceId, CancellationToken cancellationToken);

        /// <summary>
        /// Remove the specified service from the specified item's list of services.
        /// If the item doesn't exist or it doesn't have the service, this method does nothing.
        /// </summary>
        Task RemoveServiceAsync(string articleId, string serviceId, CancellationToken cancellationToken);

        /// <summary>
        /// Replaces the current cart with the specified one.
        /// Previous data is not preserved.
        /// </summary>
        Task SaveCartAsync(CartModel cart, CancellationToken cancellationToken);

        /// <summary>
        /// Clears the cart contents
        /// </summary>
        Task ClearCartAsync(CancellationToken cancellationToken);

        /// <summary>
        /// Builds a PDF of the given cart for a store, market and language, and returns its bytes.
        /// </summary>
        Task<byte[]> GetCartPdfAsync(CartModel cart, int storeId, string languageCode, int marketId, CancellationToken cancellationToken);
    }
}
