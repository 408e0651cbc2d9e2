/*
 * Calls the checkout HTTP API through Flurl to load market configuration, price delivery options,
 * validate a cart, create and finalize a checkout and fetch cart limitation texts, and opens a
 * market-specific web checkout in the system browser. Each API method builds a URL on the shared
 * API base, sends or reads JSON and turns the DTO into an app model through ToModel extensions.
 * Failures are logged through the error logger; most methods then return null, while delivery
 * options rethrow and finalizing rethrows only Flurl HTTP errors. Staging or production web
 * checkout hosts are fixed once in the constructor.
 */
using Brasavia.Mobile.App.Common.Dev;
using Brasavia.Mobile.App.Business.Common.Constants;
using Brasavia.Mobile.App.Business.Common.Extensions;
using Brasavia.Mobile.App.Common.Extensions;
using Brasavia.Mobile.App.Common.Service.AppStore;
using Brasavia.Mobile.App.Common.Service.Cache;
using Brasavia.Mobile.App.Common.Service.Logging;
using Brasavia.Mobile.App.Common.Service.Settings;
using Brasavia.Mobile.App.Business.Common.Service.Identity;
using Flurl;
using Flurl.Http;
using Flurl.Http.Configuration;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Brasavia.Mobile.App.Business.Common.Helpers;
using Brasavia.Mobile.App.Business.Common.Service.Customer;

namespace Brasavia.Mobile.App.Business.Common.Service.Checkout
{
    public class CheckoutService : BaseBrasaviaAuthService, ICheckoutService
    {
        /// <summary>
        /// Read once per service instance when it is created, and sent as ClientVersion on every
        /// new checkout.
        /// </summary>
        private readonly string _clientVersion = AppInfo.VersionString;
        /// <summary>
        /// Sent as the pointOfSale query value for configuration and written into every
        /// new-checkout request.
        /// </summary>
        private const string PointOfSale = "app";
        private readonly IErrorLoggerService _logger;
        private readonly ILocalMachineCache _cache;
        private readonly IAppStoreService _appStoreService;
        private readonly ISettingsService _settings;
        private readonly string _checkoutApiBaseUrl;
        /// <summary>
        /// Web checkout hosts per market, read only by GetMarketWebBaseUrl and set to staging or
        /// production in the constructor.
        /// </summary>
        private readonly string _checkoutSwedenBaseUrl;
        private readonly string _checkoutNorwayBaseUrl;
        private readonly string _checkoutFinlandBaseUrl;
        private readonly string _checkoutDenmarkBaseUrl;
        /// <summary>
        /// Delivery group identifiers kept by GetDeliveryOptionsAsync; groups with any other
        /// Identifier are dropped from its result.
        /// </summary>
        private readonly List<string> _supportedDeliveryGroupIdentifiers;

        public CheckoutService(
            IErrorLoggerService logger,
            ILocalMachineCache cache,
            IAppStoreService appStoreService,
            ISettingsService settings,
            IIdentityService identityService,
            IHttpClientFactory factory)
            : base(settings, identityService, factory)
        {
            _logger = logger;
            _cache = cache;
            _settings = settings;
            _appStoreService = appStoreService;

            _checkoutApiBaseUrl = BrasaviaApiHelper.CHECKOUT_API_BASE_URL;

            // Read once here, so switching staging mode later does not change the hosts of an
            // existing instance.
            if (DeveloperTool.StagingMode)
            {
                _checkoutSwedenBaseUrl = "https://staging-checkout.shop-se.example";
                _checkoutNorwayBaseUrl = "https://staging-checkout.shop-no.example";
                _checkoutFinlandBaseUrl = "https://staging-checkout.shop-fi.example";
                _checkoutDenmarkBaseUrl = "https://staging-checkout.shop-dk.example";
            }
            else
            {
                _checkoutSwedenBaseUrl = "https://checkout.shop-se.example";
                _checkoutNorwayBaseUrl = "https://checkout.shop-no.example";
                _checkoutFinlandBaseUrl = "https://checkout.shop-fi.example";
                _checkoutDenmarkBaseUrl = "https://checkout.shop-dk.example";
            }

            _supportedDeliveryGroupIdentifiers = new List<string> { "PAY_AND_COLLECT" };
        }

        public async Task<ConfigurationModel> GetConfigAsync(int marketId, string languageCode, CancellationToken cancellationToken)
        {
            try
            {
                // Builds v2/checkout/config/{marketId}/{languageCode}?pointOfSale=app; market 2
                // with language no gives v2/checkout/config/2/no?pointOfSale=app.
                var getConfigUrl = _checkoutApiBaseUrl
                    .AppendPathSegments("v2/checkout/config", marketId, languageCode)
                    .SetQueryParam("pointOfSale", PointOfSale);

                var checkoutConfigDto = await getConfigUrl
                    .GetJsonAsync<ClientConfigurationResponseDto>(cancellationToken)
                    .ConfigureAwait(false);
                // The server value is replaced with false before mapping, so the model is built
                // from false whatever the API sent.
                checkoutConfigDto.RequiresZipCode = false;

                return checkoutConfigDto.ToModel();
            }
            catch (Exception ex)
            {
                // Any failure, cancellation included, is logged and turned into null, so callers
                // must treat null as no configuration.
                _logger.TrackError(ex);
                return null;
            }
        }

        public async Task<DeliveryModel> GetDeliveryOptionsAsync(
            int marketId,
            string languageCode,
            string zipCode,
            int storeId,
            IEnumerable<OrderLineModel> orderLines,
            decimal? sum,
            CancellationToken cancellationToken)
        {
            try
            {
                // Property names become the JSON body fields; a null orderLines makes Select throw
                // here, which the catch logs and rethrows.
                var orderLinesData = new
                {
                    marketId,
                    languageCode,
                    zipCode,
                    storeId,
                    orderLines = orderLines.Select(x => x.ToDto()),
                    sum
                };

                var deliveryDto = await _checkoutApiBaseUrl
                    .AppendPathSegments("v2/checkout/delivery")
                    .PostJsonAsync(orderLinesData, cancellationToken)
                    .ReceiveJson<ClientDeliveryResponseDto>()
                    .ConfigureAwait(false);
                // Keeps only supported groups; Where is deferred, so filtering happens on
                // enumeration, and a null DeliveryGroups makes Where throw, which is logged and
                // rethrown.
                deliveryDto.DeliveryGroups = deliveryDto.DeliveryGroups
                    .Where(g => _supportedDeliveryGroupIdentifiers.Contains(g.Identifier));

                return deliveryDto.ToModel();
            }
            catch (Exception ex)
            {
                // Unlike the other API methods, errors reach the caller after logging instead of
                // becoming null.
                _logger.TrackError(ex);
                throw;
            }
        }

        public async Task<ValidationModel> ValidateCartAsync(int marketId, string languageCode, int storeId, IEnumerable<OrderLineModel> orderLines, CancellationToken cancellationToken)
        {
            try
            {
                var validateCartPostData = new
                {
                    marketId,
                    languageCode,
                    storeId,
                    orderLines = orderLines.Select(x => x.ToDto())
                };

                var validationResult = await _checkoutApiBaseUrl
                    .AppendPathSegments("v2/checkout/validate/cart")
                    .PostJsonAsync(validateCartPostData, cancellationToken)
                    .ReceiveJson<ClientValidateResponseDto>()
                    .ConfigureAwait(false);

                return validationResult.ToModel();
            }
            catch (Exception ex)
            {
                // Any failure, a null orderLines included, yields null after logging.
                _logger.TrackError(ex);
                return null;
            }
        }

        public async Task<CheckoutContext> CreateNewCheckoutAsync(NewCheckoutRequestDto dto, CancellationToken cancellationToken)
        {
            try
            {
                // Mutates the caller's dto, so any PointOfSale or ClientVersion it carried is
                // replaced before sending.
                dto.PointOfSale = PointOfSale;
                dto.ClientVersion = _clientVersion;
                
                NewCheckoutResponseDto response = null;
                var customerModel = await _settings.GetCustomerAsync();

                // A stored customer selects the authenticated client from the base class; without
                // one the request goes through Flurl's default client.
                if (customerModel != null)
                {
                    response = await _checkoutApiBaseUrl
                            .AppendPathSegments("v2/checkout/new")
                            .WithClient(BrasaviaAuthClient)
                            .PostJsonAsync(dto, cancellationToken)
                            .ReceiveJson<NewCheckoutResponseDto>()
                            .ConfigureAwait(false);
                }
                else
                {
                    response = await _checkoutApiBaseUrl
                            .AppendPathSegments("v2/checkout/new")
                            .PostJsonAsync(dto, cancellationToken)
                            .ReceiveJson<NewCheckoutResponseDto>()
                            .ConfigureAwait(false);
                }

                // A null deserialized body becomes null before ToModel is reached.
                if (response == null)
                {
                    return null;
                }
                var responseModel = response.ToModel();

                // Only the mapped NewCheckoutData is kept; the context carries no other response
                // fields.
                return new CheckoutContext
                {
                    CheckoutData = responseModel.NewCheckoutData
                };
            }
            catch (Exception ex)
            {
                _logger.TrackError(ex);
                return null;
            }
        }

        public async Task<FinalizeModel> FinalizeAsync(string token, CancellationToken cancellationToken)
        {
            try
            {
                // Posts an object holding the token to v2/checkout/finalize and maps the reply,
                // without the authenticated client.
                return (await _checkoutApiBaseUrl
                    .AppendPathSegments("v2/checkout/finalize")
                    .PostJsonAsync(new { Token = token }, cancellationToken)
                    .ReceiveJson<ClientFinalizeCheckoutResponseDto>()
                    .ConfigureAwait(false))
                    .ToModel();
            }
            catch (FlurlHttpException ex)
            {
                // HTTP failures, which in Flurl include timeouts and by default non-success status
                // codes, are logged and rethrown so callers can react to them.
                _logger.TrackError(ex);
                throw;
            }
            catch (Exception ex)
            {
                // Any other exception is logged and becomes null, so null and a thrown HTTP error
                // mean different things to callers.
                _logger.TrackError(ex);
                return null;
            }
        }

        public async Task<IEnumerable<CartLimitationModel>> GetCartLimitationTextAsync(
            int storeId,
            string languageCode,
            CancellationToken cancellationToken)
        {
            try
            {
                // Virtual stores get null before any request is made; IsVirtualStore decides which
                // ids count.
                if (storeId.IsVirtualStore()) return null;

                var getCartLimitationTextUrl = _checkoutApiBaseUrl
                    .AppendPathSegments("v2/checkout/cartlimitationtext", storeId, languageCode);

                // Goes through GetCachedJsonAsync with the local machine cache and
                // CacheDuration.Default instead of a plain GET.
                var cartLimitationTextDtos = await getCartLimitationTextUrl
                    .GetCachedJsonAsync<IEnumerable<CartLimitationDto>>(
                        _cache,
                        CacheDuration.Default,
                        cancellationToken)
                    .ConfigureAwait(false);

                if (cartLimitationTextDtos == null) return null;

                // An empty response gives an empty list, while a null response gives null.
                var cartLimitationModels = new List<CartLimitationModel>();
                foreach (var cartLimitationTextDto in cartLimitationTextDtos)
                {
                    cartLimitationModels.Add(cartLimitationTextDto.ToModel());
                }

                return cartLimitationModels;
            }
            catch (Exception ex)
            {
                _logger.TrackError(ex);
                return null;
            }
        }

        public async Task GoToWebCheckoutAsync(
            IEnumerable<(string ArticleId, int Quantity, IEnumerable<string> SelectedServices)> items,
            int marketId,
            string languageCode,
            int storeId,
            string storeName,
            CancellationToken cancellationToken)
        {
            // Hand-built JSON; storeId 12 and storeName Main give {"id":12,"name":"Main"}, later
            // sent as Base64 of its UTF-8 bytes.
            var storeParam = $"{{\"id\":{storeId},\"name\":\"{storeName}\"}}";

            var cartParam = new StringBuilder();
            // Cart text starts with the literal 0t; each item adds ArticleId, q, Quantity and one
            // s-prefixed id per selected service.
            cartParam.Append("0t");

            // Items are paired with their index so only the second and later ones get a leading
            // comma; an empty list leaves 0t&id=n=.
            foreach (var (item, index) in items.Select((item, index) => (item, index)))
            {
                if (index > 0) cartParam.Append(",");

                cartParam.Append($"{item.ArticleId}q{item.Quantity}");

                if (item.SelectedServices != null && item.SelectedServices.Any())
                {
                    foreach (var serviceId in item.SelectedServices)
                    {
                        cartParam.Append($"s{serviceId}");
                    }
                }
            }

            // Appended inside the cart text, so it is Base64 encoded with it rather than becoming
            // query parameters; A1 x2 with service S1 and B2 x1 give 0tA1q2sS1,B2q1&id=n=.
            cartParam.Append("&id=n=");

            var cart = cartParam.ToString();

            // Builds {host}/init/{marketId}/{languageCode} with Base64 store and cart and
            // source=App, then appends backUrl as raw text after the Url becomes a string, so
            // Flurl does not encode it.
            await Browser.OpenAsync(
                GetMarketWebBaseUrl(marketId)
                    .AppendPathSegments("init", marketId, languageCode)
                    .SetQueryParam("store", Convert.ToBase64String(Encoding.UTF8.GetBytes(storeParam)))
                    .SetQueryParam("cart", Convert.ToBase64String(Encoding.UTF8.GetBytes(cart)))
                    .SetQueryParam("source", "App") +
                "&backUrl=brasaviaapp://home",
                new BrowserLaunchOptions { LaunchMode = BrowserLaunchMode.SystemPreferred })
                .ConfigureAwait(false);
        }

        /// <summary>
        /// Passes the market host to GetHostUrl with the webcheckout key; ids other than 1 to 4
        /// throw, and GoToWebCheckoutAsync has no catch, so the exception reaches its caller.
        /// </summary>
        private string GetMarketWebBaseUrl(int marketId) => BrasaviaApiHelper.GetHostUrl("webcheckout", marketId switch
        {
            1 => _checkoutSwedenBaseUrl,
            2 => _checkoutNorwayBaseUrl,
            3 => _checkoutFinlandBaseUrl,
            4 => _checkoutDenmarkBaseUrl,
            _ => throw new Exception($"Unknown market id {marketId}"),
        });

        /// <summary>
        /// Maps market ids 1 to 4 to two-letter country codes and throws for any other id.
        /// </summary>
        private string GetMarketCountryCode(int marketId) => marketId switch
        {
            1 => "SE",
            2 => "NO",
            3 => "FI",
            4 => "DK",
            _ => throw new Exception($"Unknown market id {marketId}"),
        };
    }
}
