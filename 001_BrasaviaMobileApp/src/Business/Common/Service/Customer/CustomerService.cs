/*
 * Wraps the customer REST API for the mobile app: customer lookup, creation, update and removal,
 * receipts and their PDFs, saved payment cards, newsletter and interest settings, orders, restock
 * alerts, and linking to Storebox users. Most requests build a URL from the customer API base with
 * Flurl, send it through the authenticated client inherited from the base class, and map the
 * returned DTO to an app model. Most public methods log any exception through the error logger and
 * rethrow it unchanged. Each non-null customer model returned is paired with a QR code image that
 * GetQrCodeDataAsync downloads and encodes as Base64. Storebox onboarding takes two calls:
 * AddStoreboxUserAsync creates or links a user, and when linking asks for a code,
 * ValidateStoreboxLinkAsync completes it and writes the Storebox user id to both the API customer
 * record and the customer stored in settings.
 */
#region Using

using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Brasavia.Mobile.App.Business.Common.Constants;
using Brasavia.Mobile.App.Business.Common.Extensions;
using Brasavia.Mobile.App.Business.Common.Helpers;
using Brasavia.Mobile.App.Business.Common.Service.Document;
using Brasavia.Mobile.App.Business.Common.Service.Identity;
using Brasavia.Mobile.App.Business.Common.Service.Image;
using Brasavia.Mobile.App.Business.Startup.Market;
using Brasavia.Mobile.App.Common.Exceptions;
using Brasavia.Mobile.App.Common.Extensions;
using Brasavia.Mobile.App.Common.Service.Cache;
using Brasavia.Mobile.App.Common.Service.Logging;
using Brasavia.Mobile.App.Common.Service.Settings;
using Flurl;
using Flurl.Http;
using Flurl.Http.Configuration;
using Newtonsoft.Json;
using Xamarin.Essentials;

#endregion

namespace Brasavia.Mobile.App.Business.Common.Service.Customer
{
    /// <summary>
    /// BrasaviaAuthClient, used by most requests below, is inherited from BrasaviaAuthService,
    /// which is built from the settings, identity service and HTTP client factory passed in the
    /// constructor.
    /// </summary>
    public class CustomerService : BaseBrasaviaAuthService, ICustomerService
    {
        public DateTime? PaymentCardsLastUpdated { get; set; }
        public DateTime? ReceiptsLastUpdated { get; set; }
        public DateTime? CustomerLastUpdated { get; set; }

        #region Constants

        /// <summary>
        /// The app's own URI scheme, sent as the callback query parameter when requesting the
        /// Storebox add-card frame URL.
        /// </summary>
        public const string AddCardCallbackUrl = "brasaviaapp://addcardcallback";

        #endregion

        #region Variables

        private readonly IErrorLoggerService _logger;
        private readonly IAnalyticsService _analyticsService;
        private readonly ILocalMachineCache _cache;
        private readonly IProductImageService _productImageService;
        private readonly IDocumentService _documentService;
        private readonly IIdentityService _identityService;
        private readonly ISettingsService _settingsService;

        /// <summary>
        /// Both base URLs are resolved once here and reused for every request. AppendPathSegments
        /// on a string returns a new Url, so the stored value never changes between calls.
        /// </summary>
        private readonly string _customerApiBaseUrl;
        /// <summary>
        /// Used only to build the stylesheet and language file URLs that are passed to the add-card
        /// frame.
        /// </summary>
        private readonly string _webSwedenBaseUrl;

        #endregion

        #region Constructor

        /// <summary>
        /// The settings and identity services are kept in fields and also handed to the base class,
        /// which prepares the authenticated client.
        /// </summary>
        public CustomerService(IErrorLoggerService logger, IAnalyticsService analyticsService, ILocalMachineCache cache, ISettingsService settings,
            IIdentityService identityService, IProductImageService productImageService, IDocumentService documentService, IHttpClientFactory factory) : base(settings, identityService, factory)
        {
            _logger = logger;
            _analyticsService = analyticsService;
            _cache = cache;
            _productImageService = productImageService;
            _documentService = documentService;
            _identityService = identityService;
            _settingsService = settings;

            _customerApiBaseUrl = BrasaviaApiHelper.MY_API_BASE_URL;
            _webSwedenBaseUrl = BrasaviaApiHelper.GetHostUrl("web", "https://www.webshop.example");
        }

        #endregion

        /// <summary>
        /// Registers a restock alert for an article in a store. Both branches post the same DTO to
        /// the same endpoint; they differ only in which HTTP client sends it.
        /// </summary>
        public async Task NotifyEmptyStockAsync(string email, string articleId, int storeId, string languageCode, int minQuantity, CancellationToken cancellationToken = default)
        {
            try
            {
                var dto = new RestockAlertDto
                {
                    AlertEmail = email,
                    ArticleId = articleId,
                    StoreId = storeId,
                    LanguageId = languageCode,
                    MinQuantity = minQuantity
                };

                // Only a customer stored in settings switches the post to the authenticated
                // client; with none stored, the else branch uses Flurl's default client with no
                // Brasavia authentication.
                var customer = await _settingsService.GetCustomerAsync();
                if (customer != null)
                {
                    await _customerApiBaseUrl
                        .AppendPathSegments("v1/restockalert/create")
                        .WithClient(BrasaviaAuthClient)
                        .PostJsonAsync(dto, cancellationToken)
                        .ConfigureAwait(false);
                }
                else
                {
                    await _customerApiBaseUrl
                        .AppendPathSegments("v1/restockalert/create")
                        .PostJsonAsync(dto, cancellationToken)
                        .ConfigureAwait(false);
                }
            }
            catch (Exception ex)
            {
                // The bare throw rethrows the original exception with its stack trace after
                // logging. Most methods below end with the same pattern, so callers still have to
                // handle the failure.
                _logger.TrackError(ex);
                throw;
            }
        }

        /// <summary>
        /// Looks up a customer by email, added as its own path segment. No status code is allowed
        /// here, so a 404 or any other non-success response raises from Flurl and is logged and
        /// rethrown rather than returning null.
        /// </summary>
        public async Task<BrasaviaCustomerModel> GetBrasaviaCustomerAsync(string email, CancellationToken cancellationToken)
        {
            try
            {
                var customer = await _customerApiBaseUrl
                    .AppendPathSegments("v1/customer/email", email)
                    .WithClient(BrasaviaAuthClient)
                    .GetJsonAsync<CustomerDto>(cancellationToken)
                    .ConfigureAwait(false);

                // if customer was not found
                if (customer == null)
                {
                    return null;
                }

                // The QR code is a second network request. If it fails, the whole lookup throws
                // even though the customer was found.
                var qrCodeFileString = await GetQrCodeDataAsync(customer.Customernumber, cancellationToken);

                return customer.ToModel(qrCodeFileString);
            }
            catch (Exception ex)
            {
                _logger.TrackError(ex);
                throw;
            }
        }

        /// <summary>
        /// Resolves the customer for the signed-in user. No argument is sent, so the authenticated
        /// request is what identifies the user. A 404 is allowed instead of raising, so an unknown
        /// user can end at the null check below rather than in the catch.
        /// </summary>
        public async Task<BrasaviaCustomerModel> GetBrasaviaCustomerByUsernameAsync(CancellationToken cancellationToken = default)
        {
            try
            {
                var customer = await _customerApiBaseUrl
                    .AppendPathSegments("v1/customer/username")
                    .AllowHttpStatus(HttpStatusCode.NotFound)
                    .WithClient(BrasaviaAuthClient)
                    .GetJsonAsync<CustomerDto>(cancellationToken)
                    .ConfigureAwait(false);

                // if customer was not found.
                if (customer == null)
                {
                    return null;
                }

                var qrCodeFileString = await GetQrCodeDataAsync(customer.Customernumber, cancellationToken);

                return customer.ToModel(qrCodeFileString);
            }
            catch (Exception ex)
            {
                _logger.TrackError(ex);
                throw;
            }
        }

        /// <summary>
        /// Asks the API to link the signed-in user to a related customer record with an empty POST
        /// body. Both 404 and 400 pass through without raising.
        /// </summary>
        public async Task<BrasaviaCustomerModel> LinkRelatedCustomerAsync(CancellationToken cancellationToken = default)
        {
            try
            {
                var customer = await _customerApiBaseUrl
                    .AppendPathSegments("v1/customer/login/link")
                    .AllowHttpStatus(HttpStatusCode.NotFound, HttpStatusCode.BadRequest)
                    .WithClient(BrasaviaAuthClient)
                    .PostAsync(null, cancellationToken)
                    .ReceiveJson<CustomerDto>()
                    .ConfigureAwait(false);

                // if customer was not found or customer id is empty
                if (customer == null || customer.CustomerId == Guid.Empty)
                {
                    return null;
                }

                var qrCodeFileString = await GetQrCodeDataAsync(customer.Customernumber, cancellationToken);

                return customer.ToModel(qrCodeFileString);
            }
            catch (Exception ex)
            {
                _logger.TrackError(ex);
                throw;
            }
        }

        /// <summary>
        /// The returned record is mapped instead of the input model, and the QR code is built from
        /// the returned Customernumber.
        /// </summary>
        public async Task<BrasaviaCustomerModel> CreateBrasaviaCustomerAsync(BrasaviaCustomerModel customer, CancellationToken cancellationToken)
        {
            try
            {
                // Analytics are tracked at Detailed level before the call and at Normal level
                // after success. Both messages use the input model's CustomerId.
                _analyticsService.Track($"Creating customer {customer.CustomerId}", AnalyticsAreas.Customer, AnalyticsSeverity.Detailed);

                var dto = customer.ToDto();

                var createdCustomer = await _customerApiBaseUrl
                    .AppendPathSegments("v1/customer/create")
                    .WithClient(BrasaviaAuthClient)
                    .PostJsonAsync(dto, cancellationToken)
                    .ReceiveJson<CustomerDto>()
                    .ConfigureAwait(false);

                // An empty response is turned into CustomerCreateException. The catch below logs
                // and rethrows it like any other failure.
                if (createdCustomer == null)
                {
                    throw new CustomerCreateException("No customer was returned");
                }

                _analyticsService.Track($"Created customer {customer.CustomerId}", AnalyticsAreas.Customer, AnalyticsSeverity.Normal);

                var qrCodeFileString = await GetQrCodeDataAsync(createdCustomer.Customernumber, cancellationToken);

                return createdCustomer.ToModel(qrCodeFileString);
            }
            catch (Exception ex)
            {
                _logger.TrackError(ex);
                throw;
            }
        }

        /// <summary>
        /// Sends the model to the save endpoint and returns the record the API sends back, with a
        /// fresh QR code, instead of the model that was passed in.
        /// </summary>
        public async Task<BrasaviaCustomerModel> UpdateBrasaviaCustomerAsync(BrasaviaCustomerModel customer, CancellationToken cancellationToken)
        {
            try
            {
                _analyticsService.Track($"Updating customer {customer.CustomerId}", AnalyticsAreas.Customer, AnalyticsSeverity.Detailed);

                var dto = customer.ToDto();

                var updatedCustomer = await _customerApiBaseUrl
                    .AppendPathSegments("v1/customer/save")
                    .WithClient(BrasaviaAuthClient)
                    .PostJsonAsync(dto, cancellationToken)
                    .ReceiveJson<CustomerDto>()
                    .ConfigureAwait(false);

                // An empty response becomes CustomerUpdateException, which is logged and rethrown
                // by the catch below.
                if (updatedCustomer == null)
                {
                    throw new CustomerUpdateException("No customer was returned");
                }

                // Unlike the first tracking call, the success message uses the Customernumber from
                // the response.
                _analyticsService.Track($"Successfully updated customer {updatedCustomer.Customernumber}", AnalyticsAreas.Customer, AnalyticsSeverity.Normal);

                var qrCodeFileString = await GetQrCodeDataAsync(updatedCustomer.Customernumber, cancellationToken);

                return updatedCustomer.ToModel(qrCodeFileString);
            }
            catch (Exception ex)
            {
                _logger.TrackError(ex);
                throw;
            }
        }

        /// <summary>
        /// Sends a DELETE with no id in the path or body, so only the authenticated request
        /// identifies which customer record the API removes.
        /// </summary>
        public async Task RemoveBrasaviaCustomerAsync(CancellationToken cancellationToken)
        {
            try
            {
                _analyticsService.Track("Removing customer", AnalyticsAreas.Customer, AnalyticsSeverity.Detailed);

                await _customerApiBaseUrl
                    .AppendPathSegments("v1/customer/remove")
                    .WithClient(BrasaviaAuthClient)
                    .DeleteAsync(cancellationToken)
                    .ConfigureAwait(false);

                _analyticsService.Track("Successfully updated customer", AnalyticsAreas.Customer, AnalyticsSeverity.Normal);
            }
            catch (Exception ex)
            {
                _logger.TrackError(ex);
                throw;
            }
        }

        /// <summary>
        /// Gets the signed-in user's receipt list through the cache helper with CacheDuration.None.
        /// ToList materialises the projection, so the mapping runs once here rather than each time
        /// the caller enumerates the result.
        /// </summary>
        public async Task<IEnumerable<CustomerListReceiptModel>> GetReceiptsAsync(CancellationToken cancellationToken)
        {
            try
            {
                var receipts = await _customerApiBaseUrl
                    .AppendPathSegments("v1/receipt/receipts")
                    .WithClient(BrasaviaAuthClient)
                    .GetCachedJsonAsync<ReceiptsOfUserDto>(_cache, CacheDuration.None, cancellationToken)
                    .ConfigureAwait(false);

                return receipts.Receipts.Select(r => r.ToModel()).ToList();
            }
            catch (Exception ex)
            {
                _logger.TrackError(ex);
                throw;
            }
        }

        /// <summary>
        /// Loads the receipt through the four-argument overload, then adds a Storebox PDF link when
        /// it can. The PDF URL is looked up only when a receipt came back and a non-blank Storebox
        /// user id was given.
        /// </summary>
        public async Task<ReceiptModel> GetReceiptAsync(string receiptId, string storeboxUserId, int marketId, string languageCode, CancellationToken cancellationToken)
        {
            var receipt = await GetReceiptAsync(receiptId, marketId, languageCode, cancellationToken);

            if (receipt != null && !string.IsNullOrWhiteSpace(storeboxUserId))
            {
                // Any failure in the PDF lookup is swallowed here, so the receipt is still
                // returned, just without PdfUrl. GetReceiptPdfUrlAsync has already logged the
                // error before rethrowing it.
                try
                {
                    var pdfUrl = await GetReceiptPdfUrlAsync(storeboxUserId, receiptId, cancellationToken);
                    // A blank URL leaves PdfUrl as the mapping set it.
                    if (!string.IsNullOrWhiteSpace(pdfUrl))
                    {
                        receipt.PdfUrl = pdfUrl;
                    }
                }
                catch (Exception) { }
            }

            return receipt;
        }

        /// <summary>
        /// Gets one receipt with a short cache and gathers the documents for all of its line
        /// articles in a single document service call. The documents, the image service and the
        /// market id are then passed to ToModel.
        /// </summary>
        public async Task<ReceiptModel> GetReceiptAsync(string receiptId, int marketId, string languageCode, CancellationToken cancellationToken)
        {
            try
            {
                var receipt = await _customerApiBaseUrl
                    .AppendPathSegments("v1/receipt", receiptId)
                    .WithClient(BrasaviaAuthClient)
                    .GetCachedJsonAsync<ReceiptDto>(_cache, CacheDuration.Short, cancellationToken)
                    .ConfigureAwait(false);

                // Item numbers are passed as they appear on the lines, without de-duplication. For
                // example, lines for articles A, B and A send A, B, A.
                var articleIds = receipt.ReceiptLines.Select(l => l.ItemNumber);
                var documents = await _documentService.GetArticlesDocumentsAsync(articleIds, marketId, languageCode, cancellationToken)
                    .ConfigureAwait(false);

                return receipt.ToModel(_productImageService, documents, marketId);
            }
            catch (Exception ex)
            {
                _logger.TrackError(ex);
                throw;
            }
        }

        /// <summary>
        /// Asks the API for a Storebox PDF session URL for this user and receipt, with a short
        /// cache. A null response body gives a null result instead of an exception.
        /// </summary>
        public async Task<string> GetReceiptPdfUrlAsync(string storeboxUserId, string receiptId, CancellationToken cancellationToken)
        {
            try
            {
                var result = await _customerApiBaseUrl
                    .AppendPathSegments("v1/storebox/receipt/pdfsession", storeboxUserId, receiptId)
                    .WithClient(BrasaviaAuthClient)
                    .GetCachedJsonAsync<PdfUrlResultDto>(_cache, CacheDuration.Short, cancellationToken)
                    .ConfigureAwait(false);
                return result?.UrlToPdf;
            }
            catch (Exception ex)
            {
                _logger.TrackError(ex);
                throw;
            }
        }

        /// <summary>
        /// Downloads the PDF in two steps: first resolve the session URL through the customer API,
        /// then fetch its bytes directly.
        /// </summary>
        public async Task<byte[]> GetReceiptPdfAsync(string storeboxUserId, string receiptId, CancellationToken cancellationToken)
        {
            try
            {
                var url = await GetReceiptPdfUrlAsync(storeboxUserId, receiptId, cancellationToken).ConfigureAwait(false);
                // This download uses Flurl's default client, not the authenticated client.
                var pdfBytes = await url
                    .GetBytesAsync(cancellationToken)
                    .ConfigureAwait(false);

                return pdfBytes;
            }
            catch (Exception ex)
            {
                _logger.TrackError(ex);
                throw;
            }
        }

        /// <summary>
        /// Posts the receipt id and total price as path segments with a 300-second timeout.
        /// AllowAnyHttpStatus stops Flurl from raising on error statuses, so the outcome is decided
        /// from the status and the body text below.
        /// </summary>
        public async Task<LinkReceiptResult> LinkReceiptToCustomerAsync(string receiptId, decimal totalPrice, CancellationToken cancellationToken = default)
        {
            try
            {
                var response = await _customerApiBaseUrl
                    .AppendPathSegments("v1/receipt/link", receiptId, totalPrice)
                    .AllowAnyHttpStatus()
                    .WithClient(BrasaviaAuthClient)
                    .WithTimeout(300)
                    .PostAsync(null, cancellationToken)
                    .ConfigureAwait(false);

                string responseText = string.Empty;

                if (response.IsSuccessStatusCode)
                {
                    // Double quotes are removed before matching, so a body of "ok" wrapped in
                    // quotes matches the ok case and returns LinkReceiptResult.Ok.
                    responseText = (await response.Content.ReadAsStringAsync().ConfigureAwait(false)).Replace("\"", string.Empty);
                    switch (responseText)
                    {
                        case "ok":
                            return LinkReceiptResult.Ok;
                        case "notfound":
                            return LinkReceiptResult.CustomerOrReceiptNotFound;
                        case "isalreadyclaimed":
                            return LinkReceiptResult.IsAlreadyClaimed;
                        case "notsameprice":
                            return LinkReceiptResult.NotSamePrice;
                        case "receiptnumbernotvalid":
                            return LinkReceiptResult.ReceiptNumberNotValid;
                        // This server-reported error maps to LinkReceiptResult.Error and is
                        // returned, not thrown.
                        case "uknownerror":
                            return LinkReceiptResult.Error;
                    }
                }

                // Reached for any non-success status and for any success body that matches none of
                // the cases. For a non-success status responseText is still empty, so the message
                // then shows only the status code and reason phrase.
                throw new LinkCustomerReceiptException($"Failed to link receipt {receiptId} (response: {response.StatusCode} {response.ReasonPhrase} - {responseText})");
            }
            catch (Exception ex)
            {
                _logger.TrackError(ex);
                throw;
            }
        }

        /// <summary>
        /// Lists the saved payment cards for a Storebox user through the cache helper with
        /// CacheDuration.None and returns the DTOs without mapping them.
        /// </summary>
        public async Task<IEnumerable<SavedCardDto>> GetCardsAsync(string storeboxUserId, CancellationToken cancellationToken)
        {
            try
            {
                var cards = await _customerApiBaseUrl
                    .AppendPathSegments("v1/storebox/users", storeboxUserId, "cards")
                    .WithClient(BrasaviaAuthClient)
                    .GetCachedJsonAsync<IEnumerable<SavedCardDto>>(_cache, CacheDuration.None, cancellationToken)
                    .ConfigureAwait(false);

                return cards;
            }
            catch (Exception ex)
            {
                _logger.TrackError(ex);
                throw;
            }
        }

        /// <summary>
        /// Deletes a card with a GET to cards/delete/{cardId}. A non-success status raises from
        /// Flurl and is logged and rethrown.
        /// </summary>
        public async Task RemoveCardAsync(string storeboxUserId, string cardId, CancellationToken cancellationToken)
        {
            try
            {
                await _customerApiBaseUrl
                    .AppendPathSegments("v1/storebox/users", storeboxUserId, "cards/delete", cardId)
                    .WithClient(BrasaviaAuthClient)
                    .GetAsync(cancellationToken)
                    .ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                _logger.TrackError(ex);
                throw;
            }
        }

        /// <summary>
        /// Builds the query for the Storebox add-card frame: market id, the app callback, and
        /// web-host URLs for a stylesheet and a language file. It returns only the frame URL from
        /// the response.
        /// </summary>
        public async Task<string> GetAddCardFrameUrlAsync(string storeboxUserId, int marketId, string languageCode, CancellationToken cancellationToken = default)
        {
            try
            {
                // The stylesheet path is appended as a single segment with its slashes kept.
                var cssUrl = _webSwedenBaseUrl
                    .AppendPathSegment("dist/css/storebox__addcard__iframe.css", false);

                // For example, languageCode "sv" gives the web host followed by
                // static/storebox/sv.json.
                var languageJsonUrl = _webSwedenBaseUrl
                    .AppendPathSegments("static/storebox", $"{languageCode}.json");

                var result = await _customerApiBaseUrl
                    .AppendPathSegments("v1/storebox/users", storeboxUserId, "cards/addframeurl")
                    .SetQueryParams(new { marketId, callback = AddCardCallbackUrl, cssUrl, languageJsonUrl },
                                    Flurl.NullValueHandling.Remove)
                    .WithClient(BrasaviaAuthClient)
                    .GetJsonAsync<StoreboxAddCardFrameUrl>(cancellationToken)
                    .ConfigureAwait(false);

                return result.UrlToFrame;
            }
            catch (Exception ex)
            {
                _logger.TrackError(ex);
                throw;
            }
        }

        /// <summary>
        /// Reports newsletter subscription for a market from the status code alone. A 2xx gives
        /// true, an allowed 404 gives false, and any other status raises from Flurl and is logged
        /// and rethrown.
        /// </summary>
        public async Task<bool> IsSubscribedToNewsletterAsync(int marketId, CancellationToken cancellationToken = default)
        {
            try
            {
                var response = await _customerApiBaseUrl
                    .AppendPathSegments("v1/customer/newsletter/issubscriber", marketId)
                    .AllowHttpStatus(HttpStatusCode.NotFound)
                    .WithClient(BrasaviaAuthClient)
                    .GetAsync(cancellationToken)
                    .ConfigureAwait(false);

                return response.IsSuccessStatusCode;
            }
            catch (Exception ex)
            {
                _logger.TrackError(ex);
                throw;
            }
        }

        /// <summary>
        /// Subscribes with a GET. Unsubscribing below uses DELETE on a parallel path with the same
        /// market id segment.
        /// </summary>
        public async Task SubscribeToNewsletterAsync(int marketId, CancellationToken cancellationToken = default)
        {
            try
            {
                await _customerApiBaseUrl
                    .AppendPathSegments("v1/customer/newsletter/subscribe", marketId)
                    .WithClient(BrasaviaAuthClient)
                    .GetAsync(cancellationToken)
                    .ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                _logger.TrackError(ex);
                throw;
            }
        }

        public async Task UnsubscribeFromNewsletterAsync(int marketId, CancellationToken cancellationToken = default)
        {
            try
            {
                await _customerApiBaseUrl
                    .AppendPathSegments("v1/customer/newsletter/unsubscribe", marketId)
                    .WithClient(BrasaviaAuthClient)
                    .DeleteAsync(cancellationToken)
                    .ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                _logger.TrackError(ex);
                throw;
            }
        }

        /// <summary>
        /// Gets all interest types with a long cache and no authenticated client, then filters them
        /// locally by language.
        /// </summary>
        public async Task<IEnumerable<InterestTypeDto>> GetAllInterestTypesAsync(string languageCode, CancellationToken cancellationToken = default)
        {
            try
            {
                var result = await _customerApiBaseUrl
                    .AppendPathSegments("v1/customer/interest-types")
                    .GetCachedJsonAsync<IEnumerable<InterestTypeDto>>(_cache, CacheDuration.Long, cancellationToken)
                    .ConfigureAwait(false);

                // Here we filter on language
                result = result
                    .Where(i => i.LanguageId == languageCode);

                return result.ToList();
            }
            catch (Exception ex)
            {
                _logger.TrackError(ex);
                throw;
            }
        }

        /// <summary>
        /// Gets the signed-in user's interests and returns only their InterestId values as a list.
        /// </summary>
        public async Task<IEnumerable<int>> GetInterestsAsync(CancellationToken cancellationToken = default)
        {
            try
            {
                var result = await _customerApiBaseUrl
                    .AppendPathSegments("v1/customer/interest")
                    .WithClient(BrasaviaAuthClient)
                    .GetJsonAsync<IEnumerable<CustomerInterestDto>>(cancellationToken)
                    .ConfigureAwait(false);

                return result.Select(i => i.InterestId).ToList();
            }
            catch (Exception ex)
            {
                _logger.TrackError(ex);
                throw;
            }
        }

        /// <summary>
        /// Posts the whole collection of interest ids as one JSON array to the save endpoint.
        /// </summary>
        public async Task UpdateInterestsAsync(IEnumerable<int> interestIds, CancellationToken cancellationToken = default)
        {
            try
            {
                await _customerApiBaseUrl
                    .AppendPathSegments("v1/customer/interest/save")
                    .WithClient(BrasaviaAuthClient)
                    .PostJsonAsync(interestIds, cancellationToken)
                    .ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                _logger.TrackError(ex);
                throw;
            }
        }

        /// <summary>
        /// Returns the user's orders mapped with the market id and image service. A 404 does not
        /// raise, and a null body is returned as null rather than an empty list.
        /// </summary>
        public async Task<IEnumerable<OrderModel>> GetOrdersAsync(int marketId, CancellationToken cancellationToken = default)
        {
            try
            {
                var results = await _customerApiBaseUrl
                    .AppendPathSegments("v1/order/orders")
                    .WithClient(BrasaviaAuthClient)
                    .AllowHttpStatus(HttpStatusCode.NotFound)
                    .GetJsonAsync<IEnumerable<OrderDto>>(cancellationToken)
                    .ConfigureAwait(false);

                if (results == null)
                    return null;

                return results
                    .Select(o => o.ToModel(marketId, _productImageService))
                    .ToList();
            }
            catch (Exception ex)
            {
                _logger.TrackError(ex);
                throw;
            }
        }

        /// <summary>
        /// Gets a single order by token. It has no null check, so the result goes straight to
        /// ToModel.
        /// </summary>
        public async Task<OrderModel> GetOrderAsync(string token, int marketId, CancellationToken cancellationToken)
        {
            try
            {
                var result = await _customerApiBaseUrl
                    .AppendPathSegments("v1/order", token)
                    .WithClient(BrasaviaAuthClient)
                    .GetJsonAsync<OrderDto>(cancellationToken)
                    .ConfigureAwait(false);

                return result
                    .ToModel(marketId, _productImageService);
            }
            catch (Exception ex)
            {
                _logger.TrackError(ex);
                throw;
            }
        }

        /// <summary>
        /// Opens the order tracking page in the system browser. It has no try/catch, so failures
        /// reach the caller without being logged here.
        /// </summary>
        public async Task GoToWebTrackOrderAsync(string trackingToken, string languageCode, int marketId, CancellationToken cancellationToken)
        {
            // A null or empty tracking token returns without opening anything.
            if (String.IsNullOrEmpty(trackingToken))
                return;

            var marketWebsite = MarketLanguageService.GetShortWebsiteForMarket(marketId);

            // The host comes from GetHostUrl with a fallback built from the market's short
            // website. Market id, language and token are then appended as path segments; for
            // example, 2, "en" and "abc" give host/2/en/abc.
            var url = BrasaviaApiHelper.GetHostUrl("trackorder", $"https://trackorder.{marketWebsite}")
                .AppendPathSegments(marketId, languageCode, trackingToken);

            await Browser.OpenAsync(url, new BrowserLaunchOptions
            {
                LaunchMode = BrowserLaunchMode.SystemPreferred
            }).ConfigureAwait(false);
        }

        /// <summary>
        /// Gets the user a Storebox account by trying one route and falling back to the other when
        /// the first returns Error. With tryLinkingExistingUserFirst, linking is tried first and
        /// creation second; otherwise the order is reversed. Exceptions from either private helper
        /// are logged and rethrown here.
        /// </summary>
        public async Task<CreateStoreboxUserResult> AddStoreboxUserAsync(StoreboxUserDto user, string identityUserId, string customerId, bool tryLinkingExistingUserFirst, CancellationToken cancellationToken)
        {
            try
            {
                if (tryLinkingExistingUserFirst)
                {
                    var result = await LinkStoreboxUserAsync(user, identityUserId, customerId, cancellationToken).ConfigureAwait(false);
                    if (result == CreateStoreboxUserResult.Error)
                    {
                        result = await CreateStoreboxUserAsync(user, cancellationToken).ConfigureAwait(false);
                    }
                    return result;
                }
                else
                {
                    var result = await CreateStoreboxUserAsync(user, cancellationToken).ConfigureAwait(false);
                    if (result == CreateStoreboxUserResult.Error)
                    {
                        result = await LinkStoreboxUserAsync(user, identityUserId, customerId, cancellationToken).ConfigureAwait(false);
                    }
                    return result;
                }
            }
            catch (Exception ex)
            {
                _logger.TrackError(ex);
                throw;
            }
        }

        /// <summary>
        /// Completes a pending Storebox link with the code the user entered. It first gets the
        /// validation ids saved for this identity user, then validates the code against the chosen
        /// one-time password id.
        /// </summary>
        public async Task<StoreboxUserId> ValidateStoreboxLinkAsync(string code, string identityUserId, CancellationToken cancellationToken)
        {
            try
            {
                var oneTimePasswordId = await _customerApiBaseUrl
                    .AppendPathSegments("v1/storebox/users/link/validate/code/identityuserid", identityUserId)
                    .WithClient(BrasaviaAuthClient)
                    .AllowAnyHttpStatus()
                    .GetJsonAsync<Verification>(cancellationToken)
                    .ConfigureAwait(false);

                // When both ids are present, the email validation id wins over the mobile number
                // validation id. Either one is copied into OneTimePasswordId for the second
                // request.
                if (!string.IsNullOrWhiteSpace(oneTimePasswordId?.EmailValidationId))
                {
                    oneTimePasswordId.OneTimePasswordId = oneTimePasswordId.EmailValidationId;
                }
                else if (!string.IsNullOrWhiteSpace(oneTimePasswordId?.MobileNumberValidationId))
                {
                    oneTimePasswordId.OneTimePasswordId = oneTimePasswordId.MobileNumberValidationId;
                }
                // A null response, or one with neither id, stops the flow with StoreboxException
                // before the code is sent.
                if (string.IsNullOrWhiteSpace(oneTimePasswordId?.OneTimePasswordId))
                {
                    throw new StoreboxException($"No OneTimePasswordId found when validating link for {identityUserId}");
                }

                // AllowAnyHttpStatus means an error status does not raise here; the outcome is
                // judged by whether a UserId came back.
                var user = await _customerApiBaseUrl
                    .AppendPathSegments("v1/storebox/users/link/validate", oneTimePasswordId.OneTimePasswordId, code)
                    .WithClient(BrasaviaAuthClient)
                    .AllowAnyHttpStatus()
                    .GetJsonAsync<StoreboxUserId>(cancellationToken)
                    .ConfigureAwait(false);

                // On success, the Storebox user id is written to the API customer record and the
                // updated customer is saved to settings, so both hold the new link.
                if (!string.IsNullOrWhiteSpace(user?.UserId))
                {
                    var customer = await GetBrasaviaCustomerByUsernameAsync(cancellationToken).ConfigureAwait(false);
                    customer.StoreboxUserId = user.UserId;
                    var updatedCustomer = await UpdateBrasaviaCustomerAsync(customer, cancellationToken).ConfigureAwait(false);
                    await _settingsService.SetCustomerAsync(updatedCustomer);
                }

                return user;
            }
            catch (Exception ex)
            {
                _logger.TrackError(ex);
                throw;
            }
        }

        /// <summary>
        /// Creates a Storebox user and maps the status code: 200 means created, 204 means the user
        /// already exists, and any other status throws StoreboxException. It has no catch of its
        /// own.
        /// </summary>
        private async Task<CreateStoreboxUserResult> CreateStoreboxUserAsync(StoreboxUserDto user, CancellationToken cancellationToken)
        {
            var response = await _customerApiBaseUrl
                .AppendPathSegments("v1/storebox/users/create")
                .WithClient(BrasaviaAuthClient)
                .AllowAnyHttpStatus()
                .PostJsonAsync(user, cancellationToken)
                .ConfigureAwait(false);

            var result = CreateStoreboxUserResult.Error;
            switch (response.StatusCode)
            {
                case HttpStatusCode.OK:
                    var wrapper = await response.Content.ReadAsStringAsync();
                    // On 200, a body with a non-blank UserId also updates the customer record and
                    // settings, in the same way as ValidateStoreboxLinkAsync. Without one, the
                    // result is still StoreboxUserIsCreated.
                    if (wrapper != null)
                    {
                        var userId = JsonConvert.DeserializeObject<StoreboxUserId>(wrapper);
                        if (!string.IsNullOrWhiteSpace(userId?.UserId))
                        {
                            var customer = await GetBrasaviaCustomerByUsernameAsync(cancellationToken).ConfigureAwait(false);
                            customer.StoreboxUserId = userId.UserId;
                            var updatedCustomer = await UpdateBrasaviaCustomerAsync(customer, cancellationToken).ConfigureAwait(false);
                            await _settingsService.SetCustomerAsync(updatedCustomer);
                        }
                    }
                    result = CreateStoreboxUserResult.StoreboxUserIsCreated;
                    break;
                case HttpStatusCode.NoContent:
                    result = CreateStoreboxUserResult.UserAlreadyExists;
                    break;
                default:
                    throw new StoreboxException($"Failed to create Storebox user (response: {response.StatusCode} {response.ReasonPhrase})");
            }
            return result;
        }

        /// <summary>
        /// Starts linking an existing Storebox user. It returns GotoValidateCode only when the API
        /// answers with success and an email validation id; every other outcome returns Error,
        /// which AddStoreboxUserAsync treats as the signal to try creation.
        /// </summary>
        private async Task<CreateStoreboxUserResult> LinkStoreboxUserAsync(StoreboxUserDto user, string identityUserId, string customerId, CancellationToken cancellationToken)
        {
            var response = await _customerApiBaseUrl
                .AppendPathSegments("v1/storebox/users/link")
                .WithClient(BrasaviaAuthClient)
                .AllowAnyHttpStatus()
                .PostJsonAsync(user, cancellationToken)
                .ConfigureAwait(false);

            var result = CreateStoreboxUserResult.Error;
            if (response.IsSuccessStatusCode)
            {
                var wrapper = await response.Content.ReadAsStringAsync();
                var validationIds = JsonConvert.DeserializeObject<StoreboxValidationId>(wrapper);
                // The email validation id is saved against the identity user and customer ids in
                // the path. ValidateStoreboxLinkAsync later reads it back by identity user id.
                if (!string.IsNullOrWhiteSpace(validationIds.EmailValidationId))
                {
                    await _customerApiBaseUrl
                        .AppendPathSegments("v1/storebox/users/link/validate/code/save", identityUserId, customerId, validationIds.EmailValidationId)
                        .WithClient(BrasaviaAuthClient)
                        .PostJsonAsync(user, cancellationToken)
                        .ReceiveJson<StoreboxUserId>()
                        .ConfigureAwait(false);
                    result = CreateStoreboxUserResult.GotoValidateCode;
                }
            }
            return result;
        }

        /// <summary>
        /// Builds the QR payload from the customer number followed by a comma and a fixed suffix,
        /// requests a 150 by 150 image from the image service's URL, and returns its bytes as
        /// Base64. A null customer number leaves only the comma and suffix.
        /// </summary>
        private async Task<string> GetQrCodeDataAsync(int? customerNumber, CancellationToken cancellationToken)
        {
            var code = $"{customerNumber},1234";
            var qrUrl = _productImageService.GetQrCodeUrl(code, 150, 150);
            var qrBytes = await qrUrl.GetBytesAsync(cancellationToken);
            return Convert.ToBase64String(qrBytes);
        }

        /// <summary>
        /// Reads the identity before clearing the secure user settings, so the provider and token
        /// are still in hand for the identity service logout that follows.
        /// </summary>
        public async Task LogOutAsync()
        {
            // Get user token
            var user = await _settingsService.GetIdentityAsync().ConfigureAwait(false);
            var identityToken = user.IdentityToken;

            // Clear secure user settings
            _settingsService.ClearSecureUserSettings();

            await _identityService.LogoutAsync(user.IdentityProvider, true, identityToken).ConfigureAwait(false);
        }
    }
}
