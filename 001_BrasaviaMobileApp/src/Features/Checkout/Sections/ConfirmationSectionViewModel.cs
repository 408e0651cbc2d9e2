/*
 * Fills the order block of the confirmation page from a created checkout. RefreshAsync takes the
 * CheckoutContext as its parameter and shows its order number at once. It then looks the order up
 * by the checkout token and, if the order is found, sets order, status and e-mail on the UI
 * thread.
 */
using System.Threading;
using System.Threading.Tasks;
using Brasavia.Mobile.App.Business.Common.Service.Checkout;
using Brasavia.Mobile.App.Business.Common.Service.Customer;
using Brasavia.Mobile.App.Common.Service.Localization;
using Brasavia.Mobile.App.Common.Service.Settings;

namespace Brasavia.Mobile.App.Features.Checkout.Sections
{
    /// <summary>
    /// The order block of the confirmation page: thanks, the order number and, once the order is
    /// found by its token, its status and where the confirmation is sent.
    /// </summary>
    public class ConfirmationSectionViewModel : CheckoutSectionBase
    {
        /// <summary>
        /// The customer service finds the order; the settings give the market for that lookup.
        /// </summary>
        private readonly ICustomerService _customerService;
        private readonly ISettingsService _settings;

        private string _orderId;
        private string _status;
        private string _email;
        private OrderModel _order;

        public ConfirmationSectionViewModel(ICustomerService customerService, ISettingsService settings)
        {
            _customerService = customerService;
            _settings = settings;
        }

        public string Header => AppResources.Checkout_ThankYouForYourOrder;

        public string Description => AppResources.Checkout_OrderInformationWillBeSentToEmailAndPhoneNumber;

        public string OrderId
        {
            get => _orderId;
            set => Set(ref _orderId, value);
        }

        public string Status
        {
            get => _status;
            set => Set(ref _status, value);
        }

        public string Email
        {
            get => _email;
            set => Set(ref _email, value);
        }

        public OrderModel Order
        {
            get => _order;
            set => Set(ref _order, value);
        }

        /// <summary>
        /// Only the two texts read from resources need raising again; the order data does not
        /// change with the language.
        /// </summary>
        protected override void InternalOnLanguageChanged()
        {
            RaisePropertyChanged(() => Header);
            RaisePropertyChanged(() => Description);
        }

        protected override async Task RefreshAsync(object parameter)
        {
            if (!(parameter is CheckoutContext context) || context.CheckoutData == null)
                return;

            // Shown before the lookup so the number appears even when no token exists or the order
            // is not found.
            Dispatcher.RunOnUiThread(() => OrderId = context.CheckoutData.OrderId);

            // Without a token no lookup is made and only the number stays.
            if (string.IsNullOrEmpty(context.CheckoutData.Token))
                return;

            OrderModel order = await _customerService.GetOrderAsync(context.CheckoutData.Token, _settings.SelectedMarket, CancellationToken.None).ConfigureAwait(false);
            if (order == null)
                return;

            Dispatcher.RunOnUiThread(() =>
            {
                Order = order;
                // The server's id replaces the number only when it is not empty; a missing
                // delivery leaves the e-mail null.
                OrderId = string.IsNullOrEmpty(order.Id) ? OrderId : order.Id;
                Status = order.Status;
                Email = order.Delivery?.CustomerEmail;
            });
        }
    }
}
