/*
 * Drives a profile page that shows the signed-in customer's payment cards and then their receipts
 * grouped by purchase month, all in one flat bindable list. RefreshAsync reads the stored
 * customer, refreshes cards through PaymentDetails, fetches receipts from the customer service,
 * then rebuilds Items on the UI thread. WhenEnter starts a refresh only if the page is not loaded,
 * has never refreshed, or the service reports receipts or cards changed since the last refresh.
 * Removing a card asks for confirmation, calls PaymentDetails, then drops the row from Items.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Brasavia.Mobile.App.Business.Common.Helpers;
using Brasavia.Mobile.App.Business.Common.Service.Customer;
using Brasavia.Mobile.App.Common;
using Brasavia.Mobile.App.Common.Commands;
using Brasavia.Mobile.App.Common.Controls.Navigation;
using Brasavia.Mobile.App.Common.Extensions;
using Brasavia.Mobile.App.Common.Service.Localization;
using Brasavia.Mobile.App.Features.Profile.Controls.PaymentsDetails;
using Flurl.Http;
using Xamarin.Forms;

namespace Brasavia.Mobile.App.Features.Profile.Pages.Receipts
{
    public class ReceiptsViewModel : PageBaseViewModel
    {
        private readonly ICustomerService _customerService;
        private TapCommand<PaymentCardControlViewModel> _removeCard;
        private bool _isLoggedIn = false;
        private TapCommand<IReceiptDummyRowLine> _selectListItem;
        /// <summary>
        /// Holds rows of several kinds: section headers, cards, the PaymentDetails row, month group
        /// rows, receipt rows and the empty placeholder. Each kind is told apart by RowLineType.
        /// </summary>
        public ObservableRangeCollection<IReceiptDummyRowLine> Items { get; }
        public ReceiptsViewModel(ICustomerService customerService)
        {
            _customerService = customerService;
            PaymentDetails = new PaymentCardViewModel(customerService);
            Title = AppResources.ProfileView_MyBrasavia_MyReceipts;
            Items = new ObservableRangeCollection<IReceiptDummyRowLine>();
        }

        public TapCommand<PaymentCardControlViewModel> RemoveCard =>
            _removeCard ?? (_removeCard = new TapCommand<PaymentCardControlViewModel>(async cardViewModel =>
            {
                if (cardViewModel == null)
                {
                    return;
                }

                var confirmation = await Application.Current.MainPage.DisplayCustomActionSheet(
                    AppResources.PaymentCard_DeletionQuestion,
                    AppResources.Alert_Cancel,
                    AppResources.Common_Remove);
                // Any answer other than the remove button text leaves the card in place. That
                // includes cancel.
                if (confirmation != AppResources.Common_Remove)
                {
                    return;
                }
                var cardId = cardViewModel.CardId;
                if (string.IsNullOrEmpty(cardId))
                {
                    // A card without an id cannot be removed through PaymentDetails. The error is
                    // logged and the row is kept.
                    Logger.TrackError(new Exception("Remove card: Card has no card id"));
                    return;
                }

                // After ConfigureAwait(false) the continuation may run off the UI thread. That is
                // why the bound collection is changed through the dispatcher.
                await PaymentDetails.RemoveCardAsync(cardId).ConfigureAwait(false);

                Dispatcher.RunOnUiThread(() => Items.Remove(cardViewModel));
            }));

        public bool IsLoggedIn
        {
            get => _isLoggedIn;
            set
            {
                Set(ref _isLoggedIn, value);
                // IsNotLoggedIn is computed from IsLoggedIn, so it needs its own change
                // notification each time IsLoggedIn is set.
                this.RaisePropertyChanged((() => IsNotLoggedIn)); // Sends event to the bindings
            }
        }

        public bool IsNotLoggedIn => !IsLoggedIn;

        public PaymentCardViewModel PaymentDetails { get; }

        public string ReceiptListView_LogInToMyBrasavia => AppResources.ProfileView_ReceiptsView_LogInText;

        public TapCommand<IReceiptDummyRowLine> SelectListItem =>
            _selectListItem ?? (_selectListItem = new TapCommand<IReceiptDummyRowLine>(async viewModel =>
            {
                // Only receipt rows navigate. Headers, group rows, cards and the placeholder are
                // ignored. The type check also skips any other row that reports ReceiptItem.
                if (viewModel.RowLineType != ReceiptDummyRowLineType.ReceiptItem)
                {
                    return;
                }

                if (!(viewModel is ReceiptListItemViewModel vm))
                {
                    return;
                }

                await NavigationHelper.NavigateReceiptPageAsync(vm.ReceiptId).ConfigureAwait(false);
            }));

        protected override async Task RefreshAsync(object parameter)
        {
            var customer = await Settings.GetCustomerAsync().ConfigureAwait(false);
            var isLogged = customer != null;
            // Code here may already run on a background thread, so the bound property is set
            // through the dispatcher.
            Dispatcher.RunOnUiThread(() => IsLoggedIn = isLogged);

            if (!isLogged)
            {
                // When signed out, the list is emptied and neither cards nor receipts are
                // requested.
                Dispatcher.RunOnUiThread(() => Items.Clear());
                return;
            }

            // Cards are refreshed before receipts. The result is kept for the rebuild below.
            var paymentCards = await PaymentDetails.RefreshAsync().ConfigureAwait(false);

            IEnumerable<CustomerListReceiptModel> receipts = null;
            try
            {
                receipts = await _customerService.GetReceiptsAsync(CancellationToken.None).ConfigureAwait(false);
            }
            catch (FlurlHttpException)
            {
                // An HTTP failure shows the service error and leaves Items as it was. Other
                // exceptions are only logged, and the list is still rebuilt with receipts null,
                // which produces the NoReceipts row.
                ShowWebServiceExceptionMessage();
                return;
            }
            catch (Exception ex)
            {
                Logger.TrackError(ex);
            }

            Dispatcher.RunOnUiThread(() =>
            {
                // The rebuilt order is: cards header, each card, the PaymentDetails row, receipts
                // header, then the receipt lines.
                Items.Clear();

                //  Payments cards
                Items.Add(new ReceiptDummyRowLine(ReceiptDummyRowLineType.SectionHeader)
                {
                    Title = AppResources.ProfileView_ReceiptsView_PaymentsCards
                });
                if (paymentCards != null)
                {
                    foreach (var paymentCard in paymentCards.ToList())
                    {
                        Items.Add(paymentCard);
                    }
                }

                Items.Add(PaymentDetails);


                //  Receipts
                Items.Add(new ReceiptDummyRowLine(ReceiptDummyRowLineType.SectionHeader)
                {
                    Title = AppResources.ProfileView_ReceiptsView_LastBuy
                });
                var receiptRowLines = GenerateReceiptLines(receipts);
                foreach (var receiptRowLine in receiptRowLines)
                {
                    Items.Add(receiptRowLine);
                }
            });
        }

        private List<IReceiptDummyRowLine> GenerateReceiptLines(IEnumerable<CustomerListReceiptModel> receipts)
        {
            // Both null and empty input give a single NoReceipts placeholder row.
            if (receipts == null || !receipts.Any())
            {
                return new List<IReceiptDummyRowLine> {new ReceiptDummyRowLine(ReceiptDummyRowLineType.NoReceipts)};
            }

            var result = new List<IReceiptDummyRowLine>();

            // The "Y" format gives the current culture's month-and-year text, so receipts from the
            // same month of the same year share a group. GroupBy keeps the order in which keys
            // first appear, so groups follow the input order.
            var receiptsAsList = receipts.GroupBy(y => y.PurchaseDate.ToString("Y")).ToList();
            foreach (var purchaseMonth in receiptsAsList)
            {
                var receipt = purchaseMonth.FirstOrDefault();
                if (receipt == null)
                {
                    continue;
                }

                var localDateTime = receipt.PurchaseDate;
                var year = localDateTime.ToString("yyyy");
                var month = StringHelper.FirstCharToUpper(localDateTime.ToString("MMMM"));

                ReceiptDummyRowLineType rowLineType;
                // Example: two groups in one year followed by a group in the previous year give
                // ReceiptHeader, ReceiptHeader, ReceiptGroupWithYear. A year row appears only when
                // the year differs from the previous group's, and the first group is always a
                // plain header.
                if (result.LastOrDefault(x => x.RowLineType == ReceiptDummyRowLineType.ReceiptGroupWithYear ||
                                              x.RowLineType == ReceiptDummyRowLineType.ReceiptHeader) is ReceiptsListGroupViewModel lastReceiptsGroupViewModel)
                {
                    rowLineType = lastReceiptsGroupViewModel.Year != year
                        ? ReceiptDummyRowLineType.ReceiptGroupWithYear
                        : ReceiptDummyRowLineType.ReceiptHeader;
                }
                else
                {
                    rowLineType = ReceiptDummyRowLineType.ReceiptHeader;
                }

                var groupModel = new ReceiptsListGroupViewModel(year, month, rowLineType);
                result.Add(groupModel);
                // Each group row is followed directly by a row for every receipt in that month.
                result.AddRange(purchaseMonth.Select(x => new ReceiptListItemViewModel(x)).ToList());
            }

            return result;
        }

        protected override void WhenEnter()
        {
            if (CheckDoRefresh())
            {
                // IsLoaded is cleared before the refresh command runs, so a failed or interrupted
                // refresh still leaves the page counted as not loaded on the next entry.
                IsLoaded = false;
                Refresh?.Execute(null);
            }
        }

        /// <summary>
        /// Checks run in order: not loaded, never refreshed, newer receipts, newer cards. If both
        /// receipts and cards changed, only the receipt-added message is set.
        /// </summary>
        private bool CheckDoRefresh()
        {
            if (!IsLoaded)
            {
                return true;
            }

            if (LastRefreshDate == null)
            {
                return true;
            }

            if (_customerService.ReceiptsLastUpdated != null &&
                _customerService.ReceiptsLastUpdated > LastRefreshDate)
            {
                Dispatcher.RunOnUiThread(() =>
                    ConfirmationMessage = AppResources.ReceiptView_Notification_ReceiptAdded);
                return true;
            }

            if (_customerService.PaymentCardsLastUpdated != null &&
                _customerService.PaymentCardsLastUpdated > LastRefreshDate)
            {
                Dispatcher.RunOnUiThread(() => ConfirmationMessage = AppResources.ReceiptView_Notification_CardAdded);
                return true;
            }

            return false;
        }

        protected override void WhenLeave()
        {
            // Clears the notification on leaving, so it shows again only when a new change is
            // detected on entry.
            Dispatcher.RunOnUiThread(() => ConfirmationMessage = string.Empty);
        }
    }
}
