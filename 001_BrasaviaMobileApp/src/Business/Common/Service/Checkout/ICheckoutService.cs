/*
 * Declares checkout operations for a market and language: configuration, delivery options and cart
 * validation for a store and order lines, creating and finalizing a checkout, cart limitation
 * texts, and handing the cart to web checkout.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Brasavia.Mobile.App.Business.Common.Service.Checkout
{
    public interface ICheckoutService
    {
        Task<ConfigurationModel> GetConfigAsync(int marketId, string languageCode, CancellationToken cancellationToken);
        /// <summary>
        /// sum is nullable, so a caller may pass no cart total.
        /// </summary>
        Task<DeliveryModel> GetDeliveryOptionsAsync(int marketId, string languageCode, string zipCode, int storeId, IEnumerable<OrderLineModel> orderLines, decimal? sum, CancellationToken cancellationToken);
        Task<ValidationModel> ValidateCartAsync(int marketId, string languageCode, int storeId, IEnumerable<OrderLineModel> orderLines, CancellationToken cancellationToken);
        Task<CheckoutContext> CreateNewCheckoutAsync(NewCheckoutRequestDto dto, CancellationToken cancellationToken);
        Task<FinalizeModel> FinalizeAsync(string token, CancellationToken cancellationToken);
        Task<IEnumerable<CartLimitationModel>> GetCartLimitationTextAsync(int storeId, string languageCode, CancellationToken cancellationToken);
        /// <summary>
        /// Takes plain tuples rather than OrderLineModel, with each line's selected services as
        /// strings, plus the store's name.
        /// </summary>
        Task GoToWebCheckoutAsync(
            IEnumerable<(string ArticleId, int Quantity, IEnumerable<string> SelectedServices)> items,
            int marketId, string languageCode, int storeId, string storeName,
            CancellationToken cancellationToken);
    }
}
