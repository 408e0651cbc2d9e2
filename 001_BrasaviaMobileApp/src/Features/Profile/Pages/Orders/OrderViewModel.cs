/*
 * Loads one customer order by a token restored from the navigation cache and spreads it over
 * several section view models, this view model's own item list and its price summary.
 * UseNavigationCache stores the token, WhenEnter runs Refresh unless the page is already loaded,
 * and RefreshAsync fetches the order for the selected market and passes each section its part
 * through that section's Refresh command. Bound values are set through Dispatcher.RunOnUiThread
 * because the fetch continues with ConfigureAwait(false) and may not be on the UI thread. HTTP
 * failures raised by Flurl show a web service message instead of propagating.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Brasavia.Mobile.App.Business.Common.Service.Customer;
using Brasavia.Mobile.App.Business.Common.Service.Store;
using Brasavia.Mobile.App.Business.Startup.Market;
using Brasavia.Mobile.App.Common;
using Brasavia.Mobile.App.Common.Extensions;
using Brasavia.Mobile.App.Common.Service.Localization;
using Brasavia.Mobile.App.Features.Profile.Pages.Orders.Item;
using Brasavia.Mobile.App.Features.Profile.Pages.Orders.Sections;
using Flurl.Http;
using Newtonsoft.Json;

namespace Brasavia.Mobile.App.Features.Profile.Pages.Orders
{
    public class OrderViewModel : PageBaseViewModel
    {
        private readonly ICustomerService _customerService;
        /// <summary>
        /// Holds the order token set by UseNavigationCache; while it is null, empty or blank,
        /// RefreshAsync returns without fetching.
        /// </summary>
        public string _orderToken;

        public StatusSectionViewModel StatusSection { get; }

        public PickupAndStoreSectionViewModel PickupAndStoreSection { get; }

        public PickupPersonSectionViewModel PickupPersonSection { get; }

        public ObservableRangeCollection<OrderArticleItemViewModel> Items { get; }

        public PaymentInformationSectionViewModel PaymentInformationSection { get; }

        /// <summary>
        /// The sections and Items are created once here and exposed through getter-only properties,
        /// so bindings keep the same instances across refreshes; only the pickup and store section
        /// receives the store service.
        /// </summary>
        public OrderViewModel(ICustomerService customerService, IStoreService storeService)
        {
            _customerService = customerService;
            StatusSection = new StatusSectionViewModel();
            PickupAndStoreSection = new PickupAndStoreSectionViewModel(storeService);
            PickupPersonSection = new PickupPersonSectionViewModel();
            Items = new ObservableRangeCollection<OrderArticleItemViewModel>();
            PaymentInformationSection = new PaymentInformationSectionViewModel();
        }

        private string _sumTextWithCurrencyCode;
        public string SumTextWithCurrencyCode
        {
            get => _sumTextWithCurrencyCode;
            set => Set(ref _sumTextWithCurrencyCode, value);
        }

        private string _addonsTextWithCurrencyCode;
        public string AddonsTextWithCurrencyCode
        {
            get => _addonsTextWithCurrencyCode;
            set => Set(ref _addonsTextWithCurrencyCode, value);
        }

        private bool _addonsPriceHasValue;
        public bool AddonsPriceHasValue
        {
            get => _addonsPriceHasValue;
            set => Set(ref _addonsPriceHasValue, value);
        }

        private string _discountTextWithCurrencyCode;
        public string DiscountTextWithCurrencyCode
        {
            get => _discountTextWithCurrencyCode;
            set => Set(ref _discountTextWithCurrencyCode, value);
        }

        private bool _discountPriceHasValue;
        public bool DiscountPriceHasValue
        {
            get => _discountPriceHasValue;
            set => Set(ref _discountPriceHasValue, value);
        }

        private string _vatTextWithCurrencyCode;
        public string VatTextWithCurrencyCode
        {
            get => _vatTextWithCurrencyCode;
            set => Set(ref _vatTextWithCurrencyCode, value);
        }

        private string _totalPriceWithCurrencyCode;
        public string TotalPriceWithCurrencyCode
        {
            get => _totalPriceWithCurrencyCode;
            set => Set(ref _totalPriceWithCurrencyCode, value);
        }

        /// <summary>
        /// A blank cache returns early and keeps whatever token was stored before.
        /// </summary>
        protected override void UseNavigationCache(string cachedModelJson)
        {
            if (string.IsNullOrWhiteSpace(cachedModelJson))
            {
                return;
            }

            // The cache holds a JSON string literal, so a quoted token deserializes to the bare
            // token, while the JSON literal null yields null and triggers the exception below.
            string orderToken = JsonConvert.DeserializeObject<string>(cachedModelJson);

            if (orderToken == null)
            {
                throw new Exception("Order token is null.");
            }

            _orderToken = orderToken;
        }

        /// <summary>
        /// Once IsLoaded is set, entering the page again does not fetch the order a second time.
        /// </summary>
        protected override void WhenEnter()
        {
            if (!IsLoaded)
            {
                Refresh.Execute(null);
            }
        }

        protected override void WhenLeave()
        {
        }

        protected override async Task RefreshAsync(object parameter)
        {
            if (string.IsNullOrWhiteSpace(_orderToken))
            {
                return;
            }

            try
            {
                // CancellationToken.None is passed, so leaving the page does not stop the request.
                OrderModel order = await _customerService.GetOrderAsync(
                        token: _orderToken,
                        marketId: Settings.SelectedMarket,
                        cancellationToken: CancellationToken.None)
                    .ConfigureAwait(false);

                // A null order returns without any message and leaves the title, sections and
                // summary as they were.
                if (order != null)
                {
                    // Title combines the localized caption with the order id, for example caption
                    // plus a space plus the id.
                    Dispatcher.RunOnUiThread(() =>
                    {
                        Title = $"{AppResources.OrderView_Title} {order.Id}";
                    });

                    // update status section
                    StatusSection.Refresh.Execute(parameter: order.OrderHistory);

                    // pickup and store section
                    PickupAndStoreSection.Refresh.Execute(
                        parameter: new DeliveryModel.WithStatus(
                            order.Delivery, order.Status));

                    // pickup person section
                    PickupPersonSection.Refresh.Execute(
                        parameter: new DeliveryModel.WithStatusAndTokens(
                            order.Delivery,
                            order.Status,
                            order.Token,
                            order.DeliveryChangeToken));

                    // orderlines
                    await RefreshItemsAsync(order, CancellationToken.None)
                        .ConfigureAwait(false);

                    // summary
                    await RefreshSummaryAsync(order.OrderTotals, order.MarketId, CancellationToken.None)
                        .ConfigureAwait(false);

                    // payment details
                    PaymentInformationSection.Refresh.Execute(parameter: order.Payment);
                }
            }
            catch (FlurlHttpException)
            {
                // Only FlurlHttpException is caught; any other exception from the fetch or from
                // the steps after it leaves RefreshAsync.
                ShowWebServiceExceptionMessage();
            }
        }

        /// <summary>
        /// Runs synchronously and returns an already completed task; it builds the item view models
        /// on the calling thread and then replaces the contents of Items in one call on the UI
        /// thread.
        /// </summary>
        private Task RefreshItemsAsync(OrderModel model, CancellationToken cancellationToken)
        {
            try
            {
                if (model == null)
                {
                    return Task.CompletedTask;
                }

                // One item view model is created per order line, in the same order; ToList
                // finishes the list before it is handed to the UI thread lambda.
                var itemViewModels = model.OrderLines.Select(
                    orderLineModel => new OrderArticleItemViewModel(orderLineModel)).ToList();

                Dispatcher.RunOnUiThread(() => { Items.ClearAndAdd(itemViewModels); });
            }
            catch (OperationCanceledException)
            {
            }

            return Task.CompletedTask;
        }

        private Task RefreshSummaryAsync(
            OrderTotalsModel model,
            int marketId,
            CancellationToken cancellationToken)
        {
            try
            {
                if (model == null)
                {
                    return Task.CompletedTask;
                }

                // The currency comes from the order's own market id, not from the currently
                // selected market.
                string currencyCode = MarketLanguageService.GetCurrencyCodeForMarket(marketId);
                Dispatcher.RunOnUiThread(() =>
                {
                    SumTextWithCurrencyCode = model.TotalAmountItems.ToPriceString(currencyCode);

                    // A zero services amount produces null instead of a formatted zero.
                    AddonsTextWithCurrencyCode = model.TotalAmountServices != 0
                        ? model.TotalAmountServices.ToPriceString(currencyCode)
                        : null;

                    // A nonzero discount gets a leading minus sign, so an amount of 50 is shown as
                    // a minus sign followed by 50 formatted in the currency.
                    DiscountTextWithCurrencyCode = model.TotalDiscountedAmount != 0
                        ? "-" + model.TotalDiscountedAmount.ToPriceString(currencyCode)
                        : null;

                    // VAT is derived rather than read: with TotalToPay 125 and TotalToPayExVAT 100
                    // it shows 25 formatted in the currency.
                    VatTextWithCurrencyCode =
                        (model.TotalToPay - model.TotalToPayExVAT).ToPriceString(currencyCode);

                    TotalPriceWithCurrencyCode =
                        model.TotalToPay.ToPriceString(currencyCode);
                });
            }
            catch (OperationCanceledException)
            {
            }

            return Task.CompletedTask;
        }
    }
}
