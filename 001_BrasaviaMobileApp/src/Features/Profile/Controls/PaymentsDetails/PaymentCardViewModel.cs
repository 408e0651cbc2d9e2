/*
 * Acts as the footer row of the payment-details list and works with the customer service for the
 * stored customer's StoreBox account. RefreshAsync reads the stored customer, sets on the UI
 * thread whether a StoreBox user id exists, and returns one row view model per saved card, or an
 * empty list when there is no id. RemoveCardAsync reads the same id and asks the service to delete
 * the card, showing a web-service error message if the HTTP call fails.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Brasavia.Mobile.App.Business.Common.Service.Customer;
using Brasavia.Mobile.App.Common;
using Brasavia.Mobile.App.Features.Profile.Pages.Receipts;
using Flurl.Http;
using GalaSoft.MvvmLight;

namespace Brasavia.Mobile.App.Features.Profile.Controls.PaymentsDetails
{
    [SuppressMessage("ReSharper", "InheritdocConsiderUsage")]
    public class PaymentCardViewModel : ReceiptDummyRowLine
    {
        private readonly ICustomerService _customerService;

        public PaymentCardViewModel(ICustomerService customerService) : base(ReceiptDummyRowLineType.PaymentDetailsFooter) =>
            _customerService = customerService;

        private bool _storeBoxIsConnected;
        public bool StoreBoxIsConnected
        {
            get => _storeBoxIsConnected;
            set => Set(ref _storeBoxIsConnected, value);
        }

        public async Task<IEnumerable<PaymentCardControlViewModel>> RefreshAsync()
        {
            var customer = await Settings.GetCustomerAsync().ConfigureAwait(false);
            var storeBoxId = customer?.StoreboxUserId;

            // Sent to the UI thread because ConfigureAwait(false) can resume on a background
            // thread, and this setter raises property-change notifications.
            Dispatcher.RunOnUiThread(() => StoreBoxIsConnected = !string.IsNullOrWhiteSpace(storeBoxId));

            if (string.IsNullOrEmpty(storeBoxId))
            {
                return new List<PaymentCardControlViewModel>();
            }

            // ToList materializes the rows, so each card gets one view model that is built only
            // once.
            return (await _customerService.GetCardsAsync(storeBoxId, CancellationToken.None).ConfigureAwait(false))
                .Select(x => new PaymentCardControlViewModel(x))
                .ToList();
        }

        public async Task RemoveCardAsync(string? cardId)
        {
            var customer = await Settings.GetCustomerAsync().ConfigureAwait(false);
            var storeBoxId = customer?.StoreboxUserId;

            // Both guards return without calling the service when either id is missing, and the
            // caller is not told.
            if (string.IsNullOrEmpty(storeBoxId))
            {
                return;
            }

            if (string.IsNullOrEmpty(cardId))
            {
                return;
            }

            try
            {
                await _customerService.RemoveCardAsync(storeBoxId, cardId, CancellationToken.None).ConfigureAwait(false);
            }
            catch (FlurlHttpException)
            {
                await App.ShowWebServiceExceptionMessage();
            }
        }
    }
}
