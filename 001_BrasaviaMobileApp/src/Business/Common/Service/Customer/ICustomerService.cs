using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Brasavia.Mobile.App.Business.Common.Service.Customer
{
    /// <summary>
    /// Customer account, receipts, payment cards, newsletter, interests and orders. The LastUpdated
    /// stamps are held in memory only, so they are lost when the app restarts.
    /// </summary>
    public interface ICustomerService
    {
        /// <summary>
        /// In memory only logged in customer last updated timestamp.
        /// </summary>
        DateTime? ReceiptsLastUpdated { get; set; }

        /// <summary>
        /// In memory only logged in customer last updated timestamp.
        /// </summary>
        DateTime? PaymentCardsLastUpdated { get; set; }
        
        /// <summary>
        /// In memory only logged in customer last updated timestamp.
        /// </summary>
        DateTime? CustomerLastUpdated { get; set; }

        /// <summary>
        /// Asks for an email once the article is back in stock at the store. The minimum quantity
        /// is sent along with the request.
        /// </summary>
        Task NotifyEmptyStockAsync(string email, string articleId, int storeId, string languageCode, int minQuantity, CancellationToken cancellationToken = default);

        /// <summary>
        /// Fetches customer info from the Backend API
        /// </summary>
        Task<BrasaviaCustomerModel> GetBrasaviaCustomerAsync(string email, CancellationToken cancellationToken);

        /// <summary>
        /// Fetches customer info from the Backend API based on current identity login info
        /// </summary>
        Task<BrasaviaCustomerModel> GetBrasaviaCustomerByUsernameAsync(CancellationToken cancellationToken = default);

        /// <summary>
        /// If no customer info has been stored yet calls backend api and register the customer with the backend api
        /// </summary>
        /// <returns>Null if the backend api call fails</returns>
        Task<BrasaviaCustomerModel> LinkRelatedCustomerAsync(CancellationToken cancellationToken = default);

        /// <summary>
        /// Creates a customer in our Backend API and stores the customer info locally
        /// </summary>
        Task<BrasaviaCustomerModel> CreateBrasaviaCustomerAsync(BrasaviaCustomerModel customer, CancellationToken cancellationToken);

        /// <summary>
        /// Updates backend api and local customer info with the provided info
        /// </summary>
        Task<BrasaviaCustomerModel> UpdateBrasaviaCustomerAsync(BrasaviaCustomerModel customer, CancellationToken cancellationToken);

        /// <summary>
        /// Removes local customer info
        /// </summary>
        Task RemoveBrasaviaCustomerAsync(CancellationToken cancellationToken);

        /// <summary>
        /// Gets the latest purchases of a user.
        /// </summary>
        Task<IEnumerable<CustomerListReceiptModel>> GetReceiptsAsync(CancellationToken cancellationToken);

        /// <summary>
        /// Gets the details receipt for a purchase/sales transaction.
        /// </summary>
        Task<ReceiptModel> GetReceiptAsync(string receiptId, string storeboxUserId, int marketId, string languageCode, CancellationToken cancellationToken);

        /// <summary>
        /// Gets the details receipt for a purchase/sales transaction.
        /// </summary>
        Task<ReceiptModel> GetReceiptAsync(string receiptId, int marketId, string languageCode, CancellationToken cancellationToken);

        /// <summary>
        /// Gets URL to PDF for a receipt for a purchase/sales transaction.
        /// </summary>
        Task<string> GetReceiptPdfUrlAsync(string storeboxUserId, string receiptId, CancellationToken cancellationToken);

        /// <summary>
        /// Gets PDF for a receipt for a purchase/sales transaction
        /// </summary>
        Task<byte[]> GetReceiptPdfAsync(string storeboxUserId, string receiptId, CancellationToken cancellationToken);

        /// <summary>
        /// Link a purchase receipt to a customer
        /// </summary>
        Task<LinkReceiptResult> LinkReceiptToCustomerAsync(string receiptId, decimal totalPrice, CancellationToken cancellationToken = default);

        /// <summary>
        /// Returns the saved payment cards
        /// </summary>
        Task<IEnumerable<SavedCardDto>> GetCardsAsync(string storeboxUserId, CancellationToken cancellationToken);

        /// <summary>
        /// Removes a payment card.
        /// </summary>
        Task RemoveCardAsync(string storeboxUserId, string cardId, CancellationToken cancellationToken);

        /// <summary>
        /// Gets the URL for the iFrame-shield used for adding a card.
        /// </summary>
        Task<string> GetAddCardFrameUrlAsync(string storeboxUserId, int marketId, string languageCode, CancellationToken cancellationToken = default);

        /// <summary>
        /// Determine if a user is subscribing for the newsletter
        /// </summary>
        Task<bool> IsSubscribedToNewsletterAsync(int marketId, CancellationToken cancellationToken = default);

        /// <summary>
        /// Subscribe a user to the newsletter
        /// </summary>
        Task SubscribeToNewsletterAsync(int marketId, CancellationToken cancellationToken = default);

        /// <summary>
        /// Unsubscribe a user from the newsletter
        /// </summary>
        Task UnsubscribeFromNewsletterAsync(int marketId, CancellationToken cancellationToken = default);

        /// <summary>
        /// Gets a list of possible interests with translations
        /// </summary>
        Task<IEnumerable<InterestTypeDto>> GetAllInterestTypesAsync(string languageCode, CancellationToken cancellationToken = default);

        /// <summary>
        /// Gets the customer's interests
        /// </summary>
        Task<IEnumerable<int>> GetInterestsAsync(CancellationToken cancellationToken = default);

        /// <summary>
        /// Sets the user's interests
        /// </summary>
        Task UpdateInterestsAsync(IEnumerable<int> interestIds, CancellationToken cancellationToken = default);

        /// <summary>
        /// Get a user's last orders
        /// </summary>
        Task<IEnumerable<OrderModel>> GetOrdersAsync(int marketId, CancellationToken cancellationToken = default);

        /// <summary>
        /// Gets details about an order
        /// </summary>
        Task<OrderModel> GetOrderAsync(string token, int marketId, CancellationToken cancellationToken);

        /// <summary>
        /// Makes web redirect to track an order
        /// </summary>
        Task GoToWebTrackOrderAsync(string trackingToken, string languageCode, int marketId, CancellationToken cancellationToken);

        /// <summary>
        /// Upload a new storebox user
        /// </summary>
        /// <param name="user">User information</param>
        /// <param name="identityUserId">Identity provider user identifier</param>
        /// <param name="customerId">DataNova customer id</param>
        /// <param name="tryLinkingExistingUserFirst">True to fail with UserAlreadyExists before creating a new user.</param>
        Task<CreateStoreboxUserResult> AddStoreboxUserAsync(StoreboxUserDto user, string identityUserId, string customerId, bool tryLinkingExistingUserFirst, CancellationToken cancellationToken);

        /// <summary>
        /// Check if the storebox user exists and if the provided code can verify it
        /// </summary>
        /// <param name="code">Verification code</param>
        Task<StoreboxUserId> ValidateStoreboxLinkAsync(string code, string identityUserId, CancellationToken cancellationToken);

        /// <summary>
        /// Clear the local customer cache
        /// </summary>
        Task LogOutAsync();
    }
}
