/*
 * Keeps the user's shopping cart in the per-user account cache under CartModel.CacheKey and edits
 * it there. Each change loads the cart with IUserAccountCache.GetAsync, which builds a new one
 * through CartModel.Create when none is stored. It then changes the items in memory and writes the
 * cart back through SaveCartAsync, which also broadcasts a CartUpdatedMessage carrying the total
 * quantity. Reading an empty cart moves the default wish list into it and clears that list. Every
 * method that does its own work catches exceptions, logs them through the error logger and
 * rethrows them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Brasavia.Mobile.App.Business.Common.Helpers;
using Brasavia.Mobile.App.Business.Common.Service.Customer;
using Brasavia.Mobile.App.Business.Common.Service.WishList;
using Brasavia.Mobile.App.Common.Service.Cache.User;
using Brasavia.Mobile.App.Common.Service.Logging;
using Brasavia.Mobile.App.Common.Service.Settings;
using Flurl;
using Flurl.Http;
using Brasavia.Mobile.App.Common.Messages;

namespace Brasavia.Mobile.App.Business.Common.Service.Cart
{
    public class CartService : ICartService
    {
        private readonly IErrorLoggerService _logger;
        private readonly IUserAccountCache _userCache;
        private readonly ISettingsService _settings;
        private readonly IWishListService _wishListService;
        /// <summary>
        /// Base address for the PDF endpoint, read once in the constructor from
        /// BrasaviaApiHelper.PDF_API_BASE_URL.
        /// </summary>
        private readonly string _pdfBrasaviaApiBaseUrl;

        public CartService(IErrorLoggerService logger, IUserAccountCache userCache, ISettingsService settings, IWishListService wishListService)
        {
            _logger = logger;
            _userCache = userCache;
            _settings = settings;
            _wishListService = wishListService;
            _pdfBrasaviaApiBaseUrl = BrasaviaApiHelper.PDF_API_BASE_URL;
        }

        public async Task<CartModel> GetCartAsync(CancellationToken cancellationToken)
        {
            try
            {
                // Migration runs only when the cart has no items. So after the cart is emptied or
                // cleared, the next read pulls in whatever the default wish list holds at that
                // moment.
                var cart = await _userCache.GetAsync(CartModel.CacheKey, CartModel.Create).ConfigureAwait(false);
                if (!cart.Items.Any())
                {
                    // The migration adds to and saves this same cart instance, so the caller gets
                    // the migrated items back.
                    await MigrateLocalWishListToCartAsync(cart, cancellationToken).ConfigureAwait(false);
                }

                return cart;
            }
            catch (Exception exc)
            {
                _logger.TrackError(exc);
                throw;
            }
        }

        public async Task<int> GetCartItemsCountAsync(CancellationToken cancellationToken = default)
        {
            try
            {
                var cart = await _userCache.GetAsync(CartModel.CacheKey, CartModel.Create).ConfigureAwait(false);
                // Sums quantities rather than counting lines: an item with quantity 3 and another
                // with 2 give 5. Unlike GetCartAsync, this read never triggers wish list
                // migration.
                return GetTotalCartItemsQuantityCount(cart);
            }
            catch (Exception exc)
            {
                _logger.TrackError(exc);
                throw;
            }
        }

        public Task AddItemAsync(string articleId, int quantity, CancellationToken cancellationToken)
        {
            // Wraps the single pair in a list so that it follows the batch path and its single
            // save.
            return AddItemsAsync(new List<(string id, int quantity)>{(articleId, quantity)}, cancellationToken);
        }

        public async Task AddItemsAsync(IEnumerable<(string id, int quantity)> items, CancellationToken cancellationToken)
        {
            try
            {
                var cart = await _userCache.GetAsync(CartModel.CacheKey, CartModel.Create).ConfigureAwait(false);
                foreach (var item in items)
                {
                    // Matches on exact, case-sensitive ArticleId equality and takes the first
                    // matching line.
                    var cartItem = cart?.Items?.FirstOrDefault(x => x.ArticleId == item.id);
                    if (cartItem != null)
                    {
                        // Adds to the stored quantity instead of replacing it. For input
                        // [(A,2),(A,3)] with A not yet in the cart, the first pair creates a line
                        // with quantity 2. The second pair then finds that line and raises it to
                        // 5, and every selected service is also set to 5.
                        cartItem.Quantity += item.quantity;
                        // if item has services as well, update quantity also for all selected services
                        if (cartItem.SelectedServices != null && cartItem.SelectedServices.Any())
                        {
                            foreach (var service in cartItem.SelectedServices)
                            {
                                service.Quantity = cartItem.Quantity;
                            }
                        }                   
                    }
                    else
                    {
                        // New lines start without selected services.
                        cart.Items.Add(new CartItemModel(item.id, item.quantity));
                    }
                }

                // Saves once after the whole batch, so one call sends one CartUpdatedMessage. An
                // empty batch still saves the cart and sends the message.
                await SaveCartAsync(cart, cancellationToken).ConfigureAwait(false);
            }
            catch (Exception exc)
            {
                _logger.TrackError(exc);
                throw;
            }
        }

        public Task AddOrUpdateItemAsync(string articleId, int quantity, CancellationToken cancellationToken)
        {
            return AddOrUpdateItemsAsync(new List<(string id, int quantity)>{(articleId, quantity)}, cancellationToken);
        }

        public async Task AddOrUpdateItemsAsync(IEnumerable<(string id, int quantity)> items, CancellationToken cancellationToken)
        {
            try
            {
                var cart = await _userCache.GetAsync(CartModel.CacheKey, CartModel.Create).ConfigureAwait(false);
                foreach (var item in items)
                {
                    var cartItem = cart?.Items?.FirstOrDefault(x => x.ArticleId == item.id);
                    if (cartItem != null)
                    {
                        // Replaces the quantity instead of adding to it: an existing 2 updated
                        // with 3 becomes 3. A quantity of 0 is stored as given, because only
                        // RemoveItemAsync takes a line out.
                        cartItem.Quantity = item.quantity;
                        // if item has services as well, update quantity also for all selected services
                        if (cartItem.SelectedServices != null && cartItem.SelectedServices.Any())
                        {
                            foreach (var service in cartItem.SelectedServices)
                            {
                                service.Quantity = cartItem.Quantity;
                            }
                        } 
                    }
                    else
                    {
                        cart.Items.Add(new CartItemModel(item.id, item.quantity));
                    }
                }
                
                await SaveCartAsync(cart, cancellationToken).ConfigureAwait(false);
            }
            catch (Exception exc)
            {
                _logger.TrackError(exc);
                throw;
            }
        }

        public async Task RemoveItemAsync(string articleId, CancellationToken cancellationToken)
        {
            try
            {
                var cart = await _userCache.GetAsync(CartModel.CacheKey, CartModel.Create).ConfigureAwait(false);
                var cartItem = cart?.Items?.FirstOrDefault(x => x.ArticleId == articleId);
                // When the article is not in the cart, nothing is saved and no message is sent.
                if (cartItem != null)
                {
                    cart.Items.Remove(cartItem);
                    await SaveCartAsync(cart, cancellationToken).ConfigureAwait(false);
                }
            }
            catch (Exception exc)
            {
                _logger.TrackError(exc);
                throw;
            }
        }
        
        public async Task AddServiceAsync(string articleId, string serviceId, CancellationToken cancellationToken)
        {
            try
            {
                var cart = await _userCache.GetAsync(CartModel.CacheKey, CartModel.Create).ConfigureAwait(false);
                var cartItem = cart?.Items?.FirstOrDefault(x => x.ArticleId == articleId);
                if (cartItem != null)
                {
                    if (cartItem.SelectedServices == null)
                    {
                        cartItem.SelectedServices = new List<ShoppingListServiceRequest>();
                    }

                    // The service takes the article's current quantity so that both stay in step,
                    // the same way the quantity updates above keep them aligned. There is no check
                    // for an existing entry with the same serviceId.
                    cartItem.SelectedServices.Add(new ShoppingListServiceRequest(serviceId, cartItem.Quantity));
                }
                else
                {
                    // An article that is not in the cart yet is added with quantity 1, holding
                    // this one service, also with quantity 1.
                    cart.Items.Add(new CartItemModel(articleId, 1, new List<ShoppingListServiceRequest>{new ShoppingListServiceRequest(serviceId, 1)}));
                }

                await SaveCartAsync(cart, cancellationToken).ConfigureAwait(false);
            }
            catch (Exception exc)
            {
                _logger.TrackError(exc);
                throw;
            }
        }
        
        public async Task RemoveServiceAsync(string articleId, string serviceId, CancellationToken cancellationToken)
        {
            try
            {
                var cart = await _userCache.GetAsync(CartModel.CacheKey, CartModel.Create).ConfigureAwait(false);
                var cartItem = cart?.Items?.FirstOrDefault(x => x.ArticleId == articleId);
                // The null-conditional chain yields null when the article or its service list is
                // missing. In that case nothing is saved. Only the first matching service entry is
                // removed, and the article line stays even if it has no services left.
                var cartItemService = cartItem?.SelectedServices?.FirstOrDefault(x => x.ServiceId == serviceId);
                if (cartItemService != null)
                {
                    cartItem.SelectedServices.Remove(cartItemService);
                    await SaveCartAsync(cart, cancellationToken).ConfigureAwait(false);
                }
            }
            catch (Exception exc)
            {
                _logger.TrackError(exc);
                throw;
            }
        }

        public async Task SaveCartAsync(CartModel cart, CancellationToken cancellationToken)
        {
            try
            {
                // The count is computed from the instance passed in, not re-read from the cache,
                // and the message names this service as its sender.
                await _userCache.SetAsync(CartModel.CacheKey, cart).ConfigureAwait(false);
                
                var cartTotalItems = GetTotalCartItemsQuantityCount(cart);
                Messenger.Send(new CartUpdatedMessage(cartTotalItems, this));
            }
            catch (Exception exc)
            {
                _logger.TrackError(exc);
                throw;
            }
        }

        public async Task ClearCartAsync(CancellationToken cancellationToken)
        {
            try
            {
                await _userCache.ClearAsync(CartModel.CacheKey).ConfigureAwait(false);
                // Sends 0 without re-reading the cache. The next GetCartAsync then gets a fresh
                // cart from CartModel.Create and runs wish list migration on it.
                Messenger.Send(new CartUpdatedMessage(0, this));
            }
            catch (Exception exc)
            {
                _logger.TrackError(exc);
                throw;
            }
        }

        public async Task<byte[]> GetCartPdfAsync(CartModel cart, int storeId, string languageCode, int marketId,
            CancellationToken cancellationToken)
        {
            try
            {
                // Any stored customer marks the request as a MyBrasavia customer; with no customer
                // it is marked false.
                var customer = await _settings.GetCustomerAsync().ConfigureAwait(false);
                
                // Each row carries only the article number and quantity, so selected services are
                // not sent to the PDF endpoint.
                var model = new GeneratePDFDto
                {
                    Language = languageCode,
                    Market = marketId,
                    IsMyBrasaviaCustomer = customer != null,
                    ShoppingListRows = cart.Items.Select(x => new ShoppingListRowDto
                    {
                        ArticleNumber = x.ArticleId,
                        Amount = x.Quantity
                    })
                };
                
                // in case store is local store, we include storeId to pdf, to calculate
                // stock availability on specific store
                if (StoreHelper.IsLocalStore(storeId))
                {
                    // For stores that are not local, StoreId is left at its default.
                    model.StoreId = storeId;
                }
                
                // Posts the model as JSON to the base address plus v1/shoppinglist/pdf and returns
                // the raw response body. By Flurl's default, a non-success status throws, and the
                // catch below logs and rethrows it.
                var pdfBytes = await _pdfBrasaviaApiBaseUrl
                    .AppendPathSegments("v1/shoppinglist/pdf")
                    .PostJsonAsync(model, cancellationToken)
                    .ReceiveBytes()
                    .ConfigureAwait(false);
                
                return pdfBytes;
            }
            catch (Exception exc)
            {
                _logger.TrackError(exc);
                throw;
            }
        }

        private async Task MigrateLocalWishListToCartAsync(CartModel cart, CancellationToken cancellationToken)
        {
            Guid? listId = null; // default WishList
            var wishList = await _wishListService.GetListAsync(listId, cancellationToken).ConfigureAwait(false);
            // The cart is known to be empty here, because GetCartAsync checks it, so wish list
            // lines are appended without merging.
            if (wishList != null && wishList.Items.Any())
            {
                cart.Items.AddRange(wishList.Items.Select(x => new CartItemModel(x.ArticleId, x.Quantity)));
                await SaveCartAsync(cart, cancellationToken).ConfigureAwait(false);
                // The wish list is cleared only after the cart is saved, so a failed save leaves
                // the wish list intact. If clearing fails after a successful save, the items exist
                // in both places. Either exception reaches GetCartAsync, which logs and rethrows
                // it.
                await _wishListService.ClearListAsync(listId, cancellationToken).ConfigureAwait(false);
            }
        }
        
        /// <summary>
        /// A null cart or null item list counts as 0.
        /// </summary>
        private int GetTotalCartItemsQuantityCount(CartModel cart)
        {
            var quantityCount = 0;
            if (cart?.Items != null)
            {
                foreach (var item in cart.Items)
                {
                    quantityCount = quantityCount + item.Quantity;
                }
            }

            return quantityCount;
        }
    }
}
