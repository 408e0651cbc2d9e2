/*
 * Manages a customer's wish lists. Server lists are addressed by id through the authenticated My
 * API, and a single device-local list, kept in the per-user cache, is used whenever the list id is
 * null. List edits read the list through GetListByListIdAsync, change the DTO in memory and write
 * it back through SaveListAsync, which picks cache or server by whether the DTO has a ListId.
 * Per-item picked states live in the user cache, keyed per list, and the customer's list overview
 * is held in the memory cache for two minutes. The class also prices item sets, requests a PDF of
 * a list and migrates an old Android shopping-list file.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Brasavia.Mobile.App.Business.Common.Extensions;
using Brasavia.Mobile.App.Business.Common.Helpers;
using Brasavia.Mobile.App.Business.Common.Service.Checkout;
using Brasavia.Mobile.App.Business.Common.Service.Customer;
using Brasavia.Mobile.App.Business.Common.Service.Identity;
using Brasavia.Mobile.App.Common.Extensions;
using Brasavia.Mobile.App.Common.Service.Cache;
using Brasavia.Mobile.App.Common.Service.Cache.User;
using Brasavia.Mobile.App.Common.Service.Logging;
using Brasavia.Mobile.App.Common.Service.Settings;
using Flurl;
using Flurl.Http;
using Flurl.Http.Configuration;
using Newtonsoft.Json;
using Polly;
using Xamarin.Essentials;

namespace Brasavia.Mobile.App.Business.Common.Service.WishList
{
    public class WishListService : BaseBrasaviaAuthService, IWishListService
    {
        private readonly IErrorLoggerService _logger;
        /// <summary>
        /// Per-user cache holding the device-local list and the picked state of each list's items.
        /// </summary>
        private readonly IUserAccountCache _userCache;
        /// <summary>
        /// Short-lived cache holding the customer's list overview under WishListsCacheKey.
        /// </summary>
        private readonly IMemoryCache _memoryCache;
        private readonly ISettingsService _settings;

        private readonly string _myBrasaviaApiBaseUrl;
        private readonly string _priceApiBaseUrl;
        private readonly string _pdfBrasaviaApiBaseUrl;

        private static string WishListsCacheKey = "WishListsCache";
        /// <summary>
        /// Key for a list's picked-state entry. A null listId appends nothing, giving
        /// "WishListStateCache_", which is where the device-local list's states are kept.
        /// </summary>
        private string GetWishListStateCacheKey(Guid? listId) => $"WishListStateCache_{listId}";

        public WishListService(
            IErrorLoggerService logger,
            IUserAccountCache userCache,
            IMemoryCache memoryCache,
            ISettingsService settings,
            IIdentityService identityService,
            IHttpClientFactory factory)
            : base(settings, identityService, factory)
        {
            _logger = logger;
            _userCache = userCache;
            _memoryCache = memoryCache;
            _settings = settings;

            // Base addresses are read from BrasaviaApiHelper once at construction: wish lists use
            // the My API, while prices and PDF generation use their own base URLs.
            _myBrasaviaApiBaseUrl = BrasaviaApiHelper.MY_API_BASE_URL;
            _priceApiBaseUrl = BrasaviaApiHelper.PRICE_API_BASE_URL;
            _pdfBrasaviaApiBaseUrl = BrasaviaApiHelper.PDF_API_BASE_URL;
        }

        /// <summary>
        /// The fetch runs before the clear, so the old entry stays in place while the request is
        /// pending and survives if it throws. Without a customer an empty list is cached, which
        /// GetListsUsingCacheAsync treats as a miss.
        /// </summary>
        public async Task UpdateListsCacheAsync()
        {
            var customer = await _settings.GetCustomerAsync().ConfigureAwait(false);

            var lists = await GetListsByCustomerIdAsync(customer?.CustomerId).ConfigureAwait(false);

            await InvalidateListsCacheAsync().ConfigureAwait(false);

            await _memoryCache.InsertObjectAsync(WishListsCacheKey, lists.ToList(), TimeSpan.FromMinutes(2)).ConfigureAwait(false);
        }

        public async Task InvalidateListsCacheAsync()
        {
            await _memoryCache.ClearAsync(WishListsCacheKey).ConfigureAwait(false);
        }

        /// <summary>
        /// A missing or empty cached overview both count as a miss. The API result is returned but
        /// not written back; within this class only UpdateListsCacheAsync fills the cache.
        /// </summary>
        public async Task<IEnumerable<WishListModel>> GetListsUsingCacheAsync()
        {
            IEnumerable<WishListModel> lists = await _memoryCache.GetObjectAsync<List<WishListModel>>(WishListsCacheKey).ConfigureAwait(false);

            if (lists == null || !lists.Any())
            {
                var customer = await _settings.GetCustomerAsync().ConfigureAwait(false);

                lists = await GetListsByCustomerIdAsync(customer?.CustomerId).ConfigureAwait(false); 
            }

            return lists?.ToList() ?? Enumerable.Empty<WishListModel>();
        }

        /// <summary>
        /// Without a customer id no request is made and an empty list is returned.
        /// </summary>
        public async Task<IEnumerable<WishListModel>> GetListsByCustomerIdAsync(Guid? customerId, CancellationToken cancellationToken = default)
        {
            try
            {
                var result = new List<WishListModel>();

                if (!customerId.HasValue)
                {
                    return result;
                }

                // NotFound is listed as an allowed status, so that response does not raise an
                // exception from Flurl.
                var lists = await _myBrasaviaApiBaseUrl.AppendPathSegments("v1/wishlist/saved/customer")
                    .AllowHttpStatus(HttpStatusCode.NotFound)
                    .WithClient(BrasaviaAuthClient)
                    .GetJsonAsync<IEnumerable<WishListDto>>(cancellationToken).ConfigureAwait(false);

                if (lists != null)
                {
                    // Names sort ignoring case under the current culture, so "apple", "Banana",
                    // "cherry" keep that order instead of "Banana" coming first as in an ordinal
                    // sort.
                    var comparer = StringComparer.Create(CultureInfo.CurrentCulture, true);
                    
                    var customerLists = lists
                        .OrderBy(l => l.Name, comparer)
                        .Select(l => l.ToModel())
                        .ToList();

                    result.AddRange(customerLists);
                }

                return result.ToList();
            }
            catch (Exception ex)
            {
                // Errors are logged and rethrown unchanged; most methods below follow the same
                // pattern.
                _logger.TrackError(ex);
                throw;
            }
        }

        /// <summary>
        /// A null listId returns the device-local list; any other id fetches that list from the
        /// server.
        /// </summary>
        public async Task<WishListModel> GetListAsync(Guid? listId = null, CancellationToken cancellationToken = default)
        {
            return (await GetListByListIdAsync(listId, cancellationToken).ConfigureAwait(false)).ToModel();
        }

        private async Task<WishListDto> GetListByListIdAsync(Guid? listId = null, CancellationToken cancellationToken = default)
        {
            try
            {
                if (!listId.HasValue)
                {
                    // The local list lives in the user cache under WishListModel.CacheKey, with
                    // WishListModel.Create passed as the factory. It is turned into a DTO so
                    // callers can treat both kinds of list alike.
                    return (await _userCache.GetAsync(WishListModel.CacheKey, WishListModel.Create).ConfigureAwait(false)).ToDto();
                }

                return await _myBrasaviaApiBaseUrl.AppendPathSegments("v1/wishlist/saved", listId)
                    .WithClient(BrasaviaAuthClient)
                    .GetJsonAsync<WishListDto>(cancellationToken).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                _logger.TrackError(ex);
                throw;
            }
        }
        
        /// <summary>
        /// Picked states come from the user cache and are not part of the list saved to the server;
        /// the returned list is the cached object's own ItemStates.
        /// </summary>
        public async Task<List<WishListItemStateModel>> GetListItemStatesAsync(Guid? listId = null)
        {
            try
            {
                var cache = await _userCache.GetAsync(GetWishListStateCacheKey(listId), WishListStateModel.Create).ConfigureAwait(false);

                return cache.ItemStates;
            }
            catch (Exception ex)
            {
                _logger.TrackError(ex);
                throw;
            }
        }

        /// <summary>
        /// A missing customer raises ArgumentNullException, which the catch logs before rethrowing.
        /// </summary>
        public async Task<WishListModel> CreateListAsync(string name, Guid? customerId, CancellationToken cancellationToken = default)
        {
            try
            {
                if (!customerId.HasValue)
                {
                    throw new ArgumentNullException(nameof(customerId));
                }

                // The new list gets a client-made Guid, so SaveListAsync posts it to the server
                // rather than the local cache, and the server's reply becomes the returned model.
                var list = new WishListDto
                {
                    Name = name,
                    ListId = Guid.NewGuid(),
                    CustomerId = customerId,
                    Code = null,
                    Items = new List<WishListItemDto>(),
                    CreateDate = DateTime.Now,
                    ChangeDate = DateTime.Now
                };

                return (await SaveListAsync(list, cancellationToken).ConfigureAwait(false)).ToModel();
            }
            catch (Exception ex)
            {
                _logger.TrackError(ex);
                throw;
            }
        }

        /// <summary>
        /// A null listId removes nothing and returns true without any request.
        /// </summary>
        public async Task<bool> RemoveListAsync(Guid? listId = null, CancellationToken cancellationToken = default)
        {
            try
            {
                if (!listId.HasValue)
                {
                    return true;
                }

                var response = await _myBrasaviaApiBaseUrl.AppendPathSegments("v1/wishlist", listId.ToString(), "remove")
                    .WithClient(BrasaviaAuthClient)
                    .PostAsync(null, cancellationToken).ConfigureAwait(false);

                // The list's picked states are cleared once the POST returns, whatever its status
                // code.
                await _userCache.ClearAsync(GetWishListStateCacheKey(listId)).ConfigureAwait(false);

                return response.IsSuccessStatusCode;
            }
            catch (Exception ex)
            {
                _logger.TrackError(ex);
                throw;
            }
        }

        /// <summary>
        /// With a null listId this empties the device-local list. Picked states are cleared before
        /// the save, so they are gone even if the save throws.
        /// </summary>
        public async Task ClearListAsync(Guid? listId = null, CancellationToken cancellationToken = default)
        {
            try
            {
                var list = await GetListByListIdAsync(listId, cancellationToken).ConfigureAwait(false);

                list.Items.Clear();

                await _userCache.ClearAsync(GetWishListStateCacheKey(listId)).ConfigureAwait(false);

                await SaveListAsync(list, cancellationToken).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                _logger.TrackError(ex);
                throw;
            }
        }

        /// <summary>
        /// A null listId returns without change, so the device-local list is never renamed here.
        /// </summary>
        public async Task RenameListAsync(Guid? listId, string newName, CancellationToken cancellationToken = default)
        {
            try
            {
                if (!listId.HasValue)
                {
                    return;
                }

                var list = await GetListByListIdAsync(listId, cancellationToken).ConfigureAwait(false);

                list.Name = newName;

                await SaveListAsync(list, cancellationToken).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                _logger.TrackError(ex);
                throw;
            }
        }

        /// <summary>
        /// quantity is added, not set: an article already at 2 with quantity 3 ends at 5, and a
        /// negative value lowers it because the sign is not checked.
        /// </summary>
        public async Task AddOrUpdateItemAsync(Guid? listId, string articleId, int quantity, CancellationToken cancellationToken = default)
        {
            try
            {
                // The overview cache is dropped before editing and rebuilt by
                // UpdateListsCacheAsync after the save, so a failure in between leaves it empty
                // rather than stale.
                await InvalidateListsCacheAsync().ConfigureAwait(false);

                var list = await GetListByListIdAsync(listId, cancellationToken).ConfigureAwait(false);

                var item = list.Items.FirstOrDefault(i => i.ArticleId == articleId);

                if (item != null)
                {
                    item.Quantity += quantity;
                }
                else
                {
                    // A new line records the listId it was added with (null for the device-local
                    // list) and gets a fresh ItemId.
                    list.Items.Add(new WishListItemDto
                    {
                        ListId = listId,
                        ItemId = Guid.NewGuid(),
                        ArticleId = articleId,
                        Quantity = quantity
                    });
                }

                await SaveListAsync(list, cancellationToken).ConfigureAwait(false);

                await UpdateListsCacheAsync().ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                _logger.TrackError(ex);
                throw;
            }
        }

        /// <summary>
        /// Sets the quantity outright, unlike AddOrUpdateItemAsync. An article not in the list
        /// leaves everything untouched and nothing is saved.
        /// </summary>
        public async Task EditListItemAsync(Guid? listId, string articleId, int quantity, CancellationToken cancellationToken = default)
        {
            try
            {
                var list = await GetListByListIdAsync(listId, cancellationToken).ConfigureAwait(false);

                var item = list.Items.FirstOrDefault(i => i.ArticleId == articleId);

                if (item == null)
                {
                    return;
                }

                item.Quantity = quantity;

                await SaveListAsync(list, cancellationToken).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                _logger.TrackError(ex);
                throw;
            }
        }

        /// <summary>
        /// Only articles present in the list get a state. The list itself is read but not saved,
        /// since the picked state lives in the user cache.
        /// </summary>
        public async Task EditListItemStateAsync(Guid? listId, string articleId, bool isPicked, CancellationToken cancellationToken = default)
        {
            try
            {
                var list = await GetListByListIdAsync(listId, cancellationToken).ConfigureAwait(false);

                var item = list.Items.FirstOrDefault(i => i.ArticleId == articleId);

                if (item == null)
                {
                    return;
                }

                var cache = await _userCache.GetAsync(GetWishListStateCacheKey(listId), WishListStateModel.Create).ConfigureAwait(false);

                if (cache?.ItemStates != null)
                {
                    var cachedItem = cache.ItemStates.FirstOrDefault(x => x.ArticleId == articleId);

                    // The first toggle of an article adds its state entry; later toggles update
                    // that same entry.
                    if (cachedItem == null)
                    {
                        cachedItem = new WishListItemStateModel { ArticleId = articleId };

                        cache.ItemStates.Add(cachedItem);
                    }

                    cachedItem.IsPicked = isPicked;
                }

                // The state object is written back even when ItemStates was null and nothing
                // changed.
                await _userCache.SetAsync(GetWishListStateCacheKey(listId), cache).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                _logger.TrackError(ex);
                throw;
            }
        }

        /// <summary>
        /// An absent article is logged as an ArgumentException, and the method returns without
        /// saving or throwing.
        /// </summary>
        public async Task RemoveItemAsync(Guid? listId, string articleId, CancellationToken cancellationToken = default)
        {
            try
            {
                var list = await GetListByListIdAsync(listId, cancellationToken).ConfigureAwait(false);

                if (list.Items.All(i => i.ArticleId != articleId))
                {
                    _logger.TrackError(new ArgumentException($"Article {articleId} was not found in the list"));
                    return;
                }

                // Every line with that article is dropped, while below only the first matching
                // state entry is removed.
                list.Items = list.Items.Where(i => i.ArticleId != articleId).ToList();

                var cache = await _userCache.GetAsync(GetWishListStateCacheKey(listId), WishListStateModel.Create).ConfigureAwait(false);

                if (cache.ItemStates != null)
                {
                    var cachedItem = cache.ItemStates.FirstOrDefault(x => x.ArticleId == articleId);

                    if (cachedItem != null)
                    {
                        cache.ItemStates.Remove(cachedItem);
                    }
                }

                // State is saved before the list, so a failed list save leaves the state already
                // removed.
                await _userCache.SetAsync(GetWishListStateCacheKey(listId), cache).ConfigureAwait(false);

                await SaveListAsync(list, cancellationToken).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                _logger.TrackError(ex);
                throw;
            }
        }

        /// <summary>
        /// The DTO's ListId decides the target. Without one, the DTO is stored as the local list in
        /// the user cache and returned unchanged; with one, it is posted and the server's copy is
        /// returned.
        /// </summary>
        private async Task<WishListDto> SaveListAsync(WishListDto list, CancellationToken cancellationToken = default)
        {
            try
            {
                if (!list.ListId.HasValue)
                {
                    WishListModel model = list.ToModel();

                    await _userCache.SetAsync(WishListModel.CacheKey, model).ConfigureAwait(false);

                    return list;
                }

                return await _myBrasaviaApiBaseUrl.AppendPathSegments("v1/wishlist/save")
                    .WithClient(BrasaviaAuthClient)
                    .PostJsonAsync(list, cancellationToken).ReceiveJson<WishListDto>().ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                _logger.TrackError(ex);
                throw;
            }
        }

        /// <summary>
        /// Posts the dictionary as a JSON object to v1 without the authenticated client.
        /// languageCode and marketId become path segments, so "sv" and 1 give
        /// v1/price/shoppinglist/sv/1.
        /// </summary>
        public async Task<ShoppingListPriceDto> GetPriceAsync(
            IDictionary<string, int> items,
            int marketId,
            string languageCode,
            CancellationToken cancellationToken = default)
        {
            try
            {
                return await _priceApiBaseUrl.AppendPathSegments("v1/price/shoppinglist", languageCode, marketId)
                    .PostJsonAsync(items, cancellationToken).ReceiveJson<ShoppingListPriceDto>().ConfigureAwait(false);
            }
            catch (Exception ex) when (ex.InnerException is TaskCanceledException || ex.InnerException is OperationCanceledException)
            {
                // A wrapped cancellation is rethrown as its inner exception and not logged, so
                // callers see TaskCanceledException or OperationCanceledException directly.
                throw ex.InnerException;
            }
            catch (Exception ex)
            {
                _logger.TrackError(ex);
                throw;
            }
        }

        public async Task<ShoppingListPriceDto> GetPriceAsync(
            IEnumerable<Service.Checkout.OrderLineModel> items,
            int marketId,
            string languageCode,
            CancellationToken cancellationToken = default)
        {
            try
            {
                ShoppingListPriceDto prices = null;

                // Signed-in customers are priced through the authenticated client and others
                // anonymously, both against the same v2 endpoint.
                if (await _settings.GetCustomerAsync() != null)
                {
                    prices = await _priceApiBaseUrl.AppendPathSegments("v2/price/shoppinglist", languageCode, marketId)
                        .WithClient(BrasaviaAuthClient)
                        .PostJsonAsync(items, cancellationToken).ReceiveJson<ShoppingListPriceDto>().ConfigureAwait(false);
                }
                else
                {
                    prices = await _priceApiBaseUrl.AppendPathSegments("v2/price/shoppinglist", languageCode, marketId)
                        .PostJsonAsync(items, cancellationToken).ReceiveJson<ShoppingListPriceDto>().ConfigureAwait(false);
                }

                return prices;
            }
            catch (Exception ex) when (ex.InnerException is TaskCanceledException || ex.InnerException is OperationCanceledException)
            {
                throw ex.InnerException;
            }
            catch (Exception ex)
            {
                _logger.TrackError(ex);
                throw;
            }
        }

        public async Task<ShoppingListPriceDto> GetPriceAsync(
            IEnumerable<ShoppingListRequest> items,
            int marketId,
            string languageCode,
            CancellationToken cancellationToken = default)
        {
            try
            {
                // Null or empty input returns null without a request, so callers must handle a
                // null price.
                if (items == null || !items.Any())
                {
                    return null;
                }

                return await _priceApiBaseUrl.AppendPathSegments("v2/price/shoppinglist", languageCode, marketId)
                    .PostJsonAsync(items, cancellationToken).ReceiveJson<ShoppingListPriceDto>().ConfigureAwait(false);
            }
            catch (Exception ex) when (ex.InnerException is TaskCanceledException || ex.InnerException is OperationCanceledException)
            {
                throw ex.InnerException;
            }
            catch (Exception ex)
            {
                _logger.TrackError(ex);
                throw;
            }
        }

        public async Task<byte[]> GetWishListPdfAsync(
            WishListModel wishList,
            int storeId,
            string languageCode,
            int marketId,
            CancellationToken cancellationToken = default)
        {
            try
            {
                var customer = await _settings.GetCustomerAsync().ConfigureAwait(false);

                // Rows are produced lazily from wishList.Items and enumerated when the request
                // body is serialized; IsMyBrasaviaCustomer is true whenever customer settings
                // exist.
                var pdf = new GeneratePDFDto
                {
                    Language = languageCode,
                    Market = marketId,
                    IsMyBrasaviaCustomer = customer != null,
                    ShoppingListRows = wishList.Items.Select(x => new ShoppingListRowDto
                    {
                        ArticleNumber = x.ArticleId,
                        Amount = x.Quantity
                    })
                };

                // For a virtual store id, StoreId is not set on the request.
                if (!StoreHelper.IsVirtualStore(storeId))
                {
                    pdf.StoreId = storeId;
                }

                // ResponseContentRead buffers the whole PDF body before the bytes are read.
                return await _pdfBrasaviaApiBaseUrl.AppendPathSegments("v1/shoppinglist/pdf")
                    .PostJsonAsync(pdf, cancellationToken, HttpCompletionOption.ResponseContentRead).ReceiveBytes().ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                _logger.TrackError(ex);
                throw;
            }
        }

        /// <summary>
        /// Runs only on Android. It reads the old shopping-list archive from app data and adds each
        /// saved article to the device-local list, summing quantities with any already there.
        /// </summary>
        public async Task TryMigrateOldShoppingListAsync()
        {
            try
            {
                // Migration code for old shopping list component
                if (DeviceInfo.Platform.IsAndroid())
                {
                    var oldShoppingListPath = Path.Combine(FileSystem.AppDataDirectory, "shopping-list.archive");

                    if (!File.Exists(oldShoppingListPath))
                    {
                        return;
                    }

                    // A missing file or an empty list returns quietly, and unreadable JSON throws
                    // into the catch below, which swallows every exception without logging.
                    var oldShoppingList = JsonConvert.DeserializeObject<IEnumerable<LegacyShoppingListItem>>(File.ReadAllText(oldShoppingListPath));

                    if (oldShoppingList == null || !oldShoppingList.Any())
                    {
                        return;
                    }

                    foreach (var item in oldShoppingList)
                    {
                        // A null listId sends every item to the device-local list, and each call
                        // also rebuilds the list overview cache.
                        await AddOrUpdateItemAsync(null, item.ArticleId, item.Quantity);
                    }
                }
            }
            catch (Exception)
            {
                // Migration failed, not worth tracking an exception over this > Move on
            }
        }

        /// <summary>
        /// Shape of one entry in the old archive's JSON array.
        /// </summary>
        private class LegacyShoppingListItem
        {
            public int Quantity { get; set; }
            public string ArticleId { get; set; }
        }
    }
}
