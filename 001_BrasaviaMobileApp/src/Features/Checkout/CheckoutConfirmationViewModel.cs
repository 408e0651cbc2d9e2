/*
 * Shows the checkout confirmation page and finalizes the order it confirms. UseNavigationCache
 * restores the checkout context from cached JSON. On the first entry, RefreshAsync passes that
 * context to the confirmation section and finalizes the checkout by its token. The cart is cleared
 * once, unless the server reports the checkout as already finalized. RefreshAsync reads _context,
 * so the cache must be applied first. Leaving the page asks for an app store review, and back
 * navigation is blocked.
 */
namespace Brasavia.Mobile.App.Features.Checkout
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;

    using Brasavia.Mobile.App.Business.Common.Service.Cart;
    using Brasavia.Mobile.App.Business.Common.Service.Checkout;
    using Brasavia.Mobile.App.Business.Common.Service.Customer;
    using Brasavia.Mobile.App.Common;
    using Brasavia.Mobile.App.Common.Service.AppStore;
    using Brasavia.Mobile.App.Common.Service.Localization;
    using Brasavia.Mobile.App.Features.Checkout.Sections;

    using Flurl.Http;

    using Newtonsoft.Json;

    public class CheckoutConfirmationViewModel : PageBaseViewModel
    {
        private readonly IAppStoreService _appStoreService;

        private readonly ICartService _cartService;

        private readonly ICheckoutService _checkoutService;

        private CheckoutContext _context;

        /// <summary>
        /// Stops later refreshes from clearing the cart a second time within this instance.
        /// </summary>
        private bool _cartIsCleared;

        /// <summary>
        /// Set only after a review request succeeds, so a failed request is retried on the next
        /// leave.
        /// </summary>
        private bool _hasRequestedReview;

        public CheckoutConfirmationViewModel(
            IAppStoreService appStoreService,
            ICartService cartService,
            ICheckoutService checkoutService,
            ICustomerService customerService)
        {
            this._appStoreService = appStoreService;
            this._cartService = cartService;
            this._checkoutService = checkoutService;

            this.Title = AppResources.Checkout_Progress_Confirmation;

            this.ConfirmationSection = new ConfirmationSectionViewModel(customerService, this.Settings);
        }

        public ConfirmationSectionViewModel ConfirmationSection { get; }

        protected override void UseNavigationCache(string cachedModelJson)
        {
            // An empty or whitespace cache keeps any context that was already set.
            if (string.IsNullOrWhiteSpace(cachedModelJson))
            {
                return;
            }

            var context = JsonConvert.DeserializeObject<CheckoutContext>(cachedModelJson);

            if (context != null)
            {
                this._context = context;
            }
            else
            {
                // A cached JSON literal of null deserializes to null and ends up here.
                throw new Exception("Checkout overview context is null.");
            }
        }

        protected override void WhenEnter()
        {
            // Refreshes only until the page has loaded, so coming back to the page does not
            // finalize again.
            if (!this.IsLoaded)
            {
                this.Refresh.Execute(null);
            }
        }

        protected override async void WhenLeave()
        {
            // This method is async void, so exceptions cannot reach a caller; they are logged here
            // instead.
            try
            {
                if (!this._hasRequestedReview)
                {
                    await this._appStoreService.RequestReviewAsync(false);

                    this._hasRequestedReview = true;
                }
            }
            catch (Exception e)
            {
                ViewModelLocator.Logger.TrackError(e, false);
            }
        }

        protected override async Task RefreshAsync(object parameter)
        {
            // The section's refresh command runs with the same context and is not awaited before
            // finalizing.
            this.ConfirmationSection.Refresh.Execute(this._context);

            try
            {
                var finalizeModel =
                    await
                        this._checkoutService.FinalizeAsync(this._context.CheckoutData.Token, CancellationToken.None)
                            .ConfigureAwait(false);

                // NOTE: Remember to clear cart, but only once or it might erase a more recent cart.
                if (finalizeModel != null && !finalizeModel.IsAlreadyFinalized && !this._cartIsCleared)
                {
                    await this._cartService.ClearCartAsync(CancellationToken.None).ConfigureAwait(false);

                    this._cartIsCleared = true;
                }
            }
            catch (FlurlHttpException)
            {
                // Only HTTP failures become a user message; any other exception propagates out of
                // the refresh.
                this.ShowWebServiceExceptionMessage();
            }
        }

        protected override Task<bool> CanGoBackAsync()
        {
            // Always false, which keeps the user from going back into a finished checkout.
            return Task.FromResult(false);
        }
    }
}
