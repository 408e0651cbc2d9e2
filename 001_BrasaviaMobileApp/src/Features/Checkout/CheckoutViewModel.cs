/*
 * Runs the first checkout page from a list handed over through the navigation cache.
 * UseNavigationCache stores the list and marks the page unloaded, so WhenEnter refreshes it.
 * RefreshAsync turns the list into order lines, loads article rows, validates the cart for the
 * selected store, fetches the price and passes lines and total on to the delivery section. The
 * last validation and price are kept in fields, so delivery group, option and store messages can
 * redraw violations and totals without fetching everything again. GoToNextStepAsync checks the
 * delivery choice and rows, builds the checkout request from the same order lines and opens the
 * payment page with the created checkout.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Brasavia.Mobile.App.Business.Common.Constants;
using Brasavia.Mobile.App.Business.Common.Extensions;
using Brasavia.Mobile.App.Business.Common.Service.Article;
using Brasavia.Mobile.App.Business.Common.Service.Checkout;
using Brasavia.Mobile.App.Business.Common.Service.Product;
using Brasavia.Mobile.App.Business.Common.Service.WishList;
using Brasavia.Mobile.App.Business.Startup.Market;
using Brasavia.Mobile.App.Common;
using Brasavia.Mobile.App.Common.Commands;
using Brasavia.Mobile.App.Common.Controls.Navigation;
using Brasavia.Mobile.App.Common.Extensions;
using Brasavia.Mobile.App.Common.Messages;
using Brasavia.Mobile.App.Common.Service.Localization;
using Brasavia.Mobile.App.Features.Checkout.Item;
using Brasavia.Mobile.App.Features.Checkout.Messages;
using Brasavia.Mobile.App.Features.Checkout.Popup;
using Brasavia.Mobile.App.Features.Checkout.Sections;
using Newtonsoft.Json;
using ServiceDto = Brasavia.Mobile.App.Business.Common.Service.Checkout.ServiceDto;

namespace Brasavia.Mobile.App.Features.Checkout
{
    /// <summary>
    /// Checkout step 1: the articles handed on from the cart or a wish list, what blocks them, the
    /// delivery choice and the totals. The next step creates the checkout and opens payment.
    /// </summary>
    public class CheckoutViewModel : PageBaseViewModel
    {
        /// <summary>
        /// The checkout service validates the cart and creates the checkout, the article service
        /// supplies row data and the wish list service prices the order lines.
        /// </summary>
        private readonly ICheckoutService _checkoutService;
        private readonly IArticleService _articleService;
        private readonly IWishListService _wishListService;

        /// <summary>
        /// Set only by UseNavigationCache; GetOrderLines turns it into _orderLines on each refresh.
        /// </summary>
        private CheckoutListModel _checkoutList;
        /// <summary>
        /// Last price from RefreshAsync; SetPrices reuses it whenever the delivery option or store
        /// changes, because those paths do not fetch a new price.
        /// </summary>
        private ShoppingListPriceDto _price;
        /// <summary>
        /// Last cart validation, from RefreshAsync or OnStoreSelected; SetViolations reads it, so
        /// it must be assigned before SetViolations runs.
        /// </summary>
        private ValidationModel _validation;
        /// <summary>
        /// Starts empty and is replaced on each refresh; validation, the store change and the
        /// checkout request all use this list, not the rows.
        /// </summary>
        private List<OrderLineModel> _orderLines = new List<OrderLineModel>();
        private bool _isNotLoggedIn;
        private string _servicesPriceText;
        private string _discountPriceText;
        private string _vatPriceText;
        private string _totalPriceText;
        private TapCommand _editCart;
        private TapCommand _nextStepCommand;
        private TapCommand _addRedeemCode;

        public CheckoutViewModel(ICheckoutService checkoutService, IArticleService articleService, IWishListService wishListService)
        {
            _checkoutService = checkoutService;
            _articleService = articleService;
            _wishListService = wishListService;

            Title = AppResources.Common_YourOrder;
            Items = new ObservableRangeCollection<CheckoutArticleItemViewModel>();
            // The delivery section shares the checkout service; RefreshAsync later hands it the
            // order lines, the total and the rows.
            Delivery = new DeliverySectionViewModel(checkoutService);

            // Delivery selections arrive as messages; each handler updates the selection, and the
            // option and store handlers also redraw violations and totals.
            Messenger.Register<DeliveryGroupSelectionChangedMessage>(this, OnDeliveryGroupChanged, true);
            Messenger.Register<DeliveryOptionSelectionChangedMessage>(this, OnDeliveryOptionChanged, true);
            Messenger.Register<StoreSelectionRequestMessage>(this, OnStoreSelected, true);
        }

        public ObservableRangeCollection<CheckoutArticleItemViewModel> Items { get; }

        public DeliverySectionViewModel Delivery { get; }

        public IEnumerable<OrderLineModel> OrderLines => _orderLines;

        public bool IsNotLoggedIn
        {
            get => _isNotLoggedIn;
            set => Set(ref _isNotLoggedIn, value);
        }

        public string ServicesPriceText
        {
            get => _servicesPriceText;
            set => Set(ref _servicesPriceText, value);
        }

        public string DiscountPriceText
        {
            get => _discountPriceText;
            set => Set(ref _discountPriceText, value);
        }

        public string VatPriceText
        {
            get => _vatPriceText;
            set => Set(ref _vatPriceText, value);
        }

        public string TotalPriceText
        {
            get => _totalPriceText;
            set => Set(ref _totalPriceText, value);
        }

        /// <summary>
        /// Back to the cart (or list) the checkout came from.
        /// </summary>
        public TapCommand EditCart => _editCart ?? (_editCart = new TapCommand(async () =>
        {
            await NavigationHelper.NavigateBackAsync().ConfigureAwait(false);
        }));

        public TapCommand NextStepCommand => _nextStepCommand ?? (_nextStepCommand = new TapCommand(async () =>
        {
            await GoToNextStepAsync().ConfigureAwait(false);
        }));

        /// <summary>
        /// Opens the redeem code popup; it returns when the popup is closed.
        /// </summary>
        public TapCommand AddRedeemCode => _addRedeemCode ?? (_addRedeemCode = new TapCommand(async () =>
        {
            await NavigationHelper.ShowAddRedeemCodePopupAsync(new AddRedeemCodePopupViewModel(_checkoutService)).ConfigureAwait(false);
        }));

        /// <summary>
        /// cachedJson is a serialized CheckoutListModel; a blank value keeps the current list and
        /// load state.
        /// </summary>
        protected override void UseNavigationCache(string cachedJson)
        {
            if (string.IsNullOrWhiteSpace(cachedJson))
                return;

            _checkoutList = JsonConvert.DeserializeObject<CheckoutListModel>(cachedJson);
            // Marks the page unloaded so that WhenEnter runs Refresh for the new list.
            IsLoaded = false;
        }

        protected override void WhenEnter()
        {
            if (!IsLoaded)
                Refresh.Execute(null);
        }

        protected override void WhenLeave()
        {
        }

        protected override void LanguageChanged()
        {
            Title = AppResources.Common_YourOrder;
            Delivery.OnLanguageChanged();
        }

        protected override async Task RefreshAsync(object parameter)
        {
            var customer = await Settings.GetCustomerAsync().ConfigureAwait(false);
            // No stored customer means not logged in; the checkout request then sends null contact
            // fields.
            Dispatcher.RunOnUiThread(() => IsNotLoggedIn = customer == null);

            _orderLines = GetOrderLines(_checkoutList);
            // An empty list clears the rows and stops before any service call, so validation,
            // price and delivery data from an earlier load stay in place.
            if (!_orderLines.Any())
            {
                Dispatcher.RunOnUiThread(() => Items.Clear());
                return;
            }

            CancellationToken cancellationToken = CancellationToken.None;
            IEnumerable<ArticleModel> articles = await _articleService.GetArticlesAsync(_orderLines.Select(x => x.ArticleId).ToList(), Settings.SelectedLanguageCode,
                Settings.SelectedMarket, Settings.SelectedStoreId, ImageSize.Small, cancellationToken).ConfigureAwait(false);
            // Grouping by id before ToDictionary keeps duplicate articles from the service from
            // throwing; the first one wins, and a null result counts as empty.
            Dictionary<string, ArticleModel> byId = (articles ?? Enumerable.Empty<ArticleModel>()).GroupBy(x => x.ArticleId).ToDictionary(x => x.Key, x => x.First());

            // Lines whose article did not come back get no row but stay in _orderLines. Example:
            // lines A and B with only A returned give one row, while validation, price and the
            // checkout request still use both lines.
            List<CheckoutArticleItemViewModel> rows = _orderLines.Where(x => byId.ContainsKey(x.ArticleId))
                .Select(x => new CheckoutArticleItemViewModel(byId[x.ArticleId], x.Quantity, x.SelectedServices?.Select(s => s.ServiceId))).ToList();

            ValidationModel validation = await _checkoutService.ValidateCartAsync(Settings.SelectedMarket, Settings.SelectedLanguageCode, Delivery.SelectedStore.Id, _orderLines, cancellationToken).ConfigureAwait(false);
            ShoppingListPriceDto price = await _wishListService.GetPriceAsync(_orderLines, Settings.SelectedMarket, Settings.SelectedLanguageCode, cancellationToken).ConfigureAwait(false);

            // Order matters here: SetViolations reads _validation and walks Items, so both are set
            // first; the option selected at this moment, before the delivery refresh below,
            // supplies the option violations.
            Dispatcher.RunOnUiThread(() =>
            {
                _validation = validation;
                Items.ClearAndAdd(rows);
                SetViolations(Delivery.SelectedDeliveryOption?.Model);
                _price = price;
                SetPrices(price);
            });

            // The section gets the lines and the price total before its own refresh, which
            // receives the rows as its parameter.
            Delivery.SetOrderLines(_orderLines);
            Delivery.SetSum(price?.TotalAmount);
            await Delivery.InternalRefreshAsync(new ParameterWithCancellationToken(Items, cancellationToken)).ConfigureAwait(false);
        }

        /// <summary>
        /// The lines of the list; a list sent only as article and quantity pairs gets lines without
        /// services.
        /// </summary>
        public static List<OrderLineModel> GetOrderLines(CheckoutListModel list)
        {
            // A non-empty Items collection wins; otherwise each pair becomes a line, e.g. A with 2
            // gives one line for A with quantity 2 and no services. A null list, or one with
            // neither, gives an empty list.
            if (list?.Items != null && list.Items.Any())
                return list.Items.ToList();

            return list?.ArticlesWithQuantity?.Select(x => new OrderLineModel { ArticleId = x.Key, Quantity = x.Value, SelectedServices = new List<ServiceItemModel>() }).ToList()
                   ?? new List<OrderLineModel>();
        }

        private void SetPrices(ShoppingListPriceDto price)
        {
            // Prices use the market's short currency code; the delivery price counts as 0 while no
            // option is chosen.
            string currency = MarketLanguageService.GetShortCurrencyCodeForMarket(Settings.SelectedMarket);
            decimal delivery = Delivery.SelectedDeliveryOption?.Model?.PriceWithVAT ?? 0;

            // The services and discount texts are null unless their amount is above zero; the
            // discount gets a leading minus.
            ServicesPriceText = price != null && price.TotalAmountServices > 0 ? price.TotalAmountServices.ToPriceString(currency) : null;
            DiscountPriceText = price != null && price.TotalDiscountedAmount > 0 ? "-" + price.TotalDiscountedAmount.ToPriceString(currency) : null;
            // VAT is the goods VAT plus the delivery VAT, and the total adds the delivery price
            // with VAT. Example: total 500, 400 ex VAT, delivery 50 with 10 VAT gives VAT 110 and
            // total 550. Without a price both texts are null.
            VatPriceText = price == null ? null : (price.TotalAmount - price.TotalAmountExVAT + (Delivery.SelectedDeliveryOption?.Model?.Vat ?? 0)).ToPriceString(currency);
            TotalPriceText = price == null ? null : (price.TotalAmount + delivery).ToPriceString(currency);
        }

        private void OnDeliveryGroupChanged(DeliveryGroupSelectionChangedMessage message)
        {
            Dispatcher.RunOnUiThread(() =>
            {
                // Only the group matching the message by reference stays selected; prices and
                // violations are left alone.
                Delivery.SelectedDeliveryGroup = message.DeliveryGroup;
                foreach (DeliveryGroupViewModel group in Delivery.DeliveryGroups)
                    group.IsSelected = group == message.DeliveryGroup;
            });
        }

        private void OnDeliveryOptionChanged(DeliveryOptionSelectionChangedMessage message)
        {
            // A message without an option clears the option violations and drops the delivery
            // price to 0.
            DeliveryOptionModel option = message.DeliveryOption?.Model;
            Dispatcher.RunOnUiThread(() =>
            {
                // Every option in every group except the one in the message is unselected.
                foreach (DeliveryOptionViewModel other in Delivery.DeliveryGroups.SelectMany(x => x.DeliveryOptions))
                    other.IsSelected = other == message.DeliveryOption;
                Delivery.SelectedDeliveryOption = message.DeliveryOption;
                Delivery.Modules = option?.Modules;

                // Redrawn from the stored validation and price; nothing is fetched again.
                SetViolations(option);
                SetPrices(_price);
            });
        }

        /// <summary>
        /// Each article shows what the cart validation rejected and, after those, what the chosen
        /// option rejects.
        /// </summary>
        private void SetViolations(DeliveryOptionModel option)
        {
            foreach (CheckoutArticleItemViewModel row in Items)
            {
                // Cart errors for this article, each replaced by its popup warning text when there
                // is one, else kept as raw text; a null validation gives none.
                IEnumerable<string> errors = _validation?.ValidationErrors?.Where(e => e.ArticleId == row.ArticleId)
                    .Select(e => new ValidationErrorPopupViewModel(e.Error).WarningMessage ?? e.Error) ?? Enumerable.Empty<string>();
                // Only the first violating entry for the article counts; its codes become warning
                // text using the option identifier, falling back to the code itself.
                IEnumerable<string> codes = option?.ViolatingArticles?.FirstOrDefault(x => x.ArticleId == row.ArticleId)?.Violations ?? Enumerable.Empty<string>();
                // The row's list is replaced, so earlier violations never pile up.
                row.Violations.ClearAndAdd(errors.Concat(codes.Select(x => new ViolationPopupViewModel(x, option?.Identifier).WarningMessage ?? x))
                    .Select(x => new ViolatingArticleViewModel(null) { Violation = x }));
            }
        }

        /// <summary>
        /// The cart is validated again for the new store, whose stock decides the violations, and
        /// its delivery options replace the old ones.
        /// </summary>
        private async void OnStoreSelected(StoreSelectionRequestMessage message)
        {
            // The handler is async void, so failures are caught and logged here and none reach the
            // sender.
            try
            {
                // Set before the delivery section refreshes; the validation call uses the
                // message's id directly.
                Delivery.SetSelectedStore(message.Id, message.Name);
                ValidationModel validation = await _checkoutService.ValidateCartAsync(Settings.SelectedMarket, Settings.SelectedLanguageCode, message.Id, _orderLines, CancellationToken.None).ConfigureAwait(false);
                await Delivery.InternalRefreshAsync(new ParameterWithCancellationToken(Items, CancellationToken.None)).ConfigureAwait(false);

                // The stored price is reused; only the delivery part of the totals can change
                // here.
                Dispatcher.RunOnUiThread(() =>
                {
                    _validation = validation;
                    SetViolations(Delivery.SelectedDeliveryOption?.Model);
                    SetPrices(_price);
                });
            }
            catch (Exception ex)
            {
                Logger.TrackError(ex);
            }
        }

        /// <summary>
        /// Needs a delivery option without violations and valid section data; then the checkout is
        /// created and the payment page opened with it.
        /// </summary>
        private async Task GoToNextStepAsync()
        {
            DeliveryOptionModel option = Delivery.SelectedDeliveryOption?.Model;
            // No option, failed section checks or any row with a violation stops here with one
            // alert, and nothing is sent.
            if (option == null || !Delivery.Validate() || Items.Any(x => x.Violations.Any()))
            {
                await App.ShowErrorAlertAsync(AppResources.Checkout_DeliveryOptionIsNotAvailable).ConfigureAwait(false);
                return;
            }

            Delivery.SetDeliverySpecificModuleData();
            // Busy is cleared in finally, so also after the early return below or a thrown error.
            SetIsBusyX(true);
            try
            {
                var customer = await Settings.GetCustomerAsync().ConfigureAwait(false);
                // Contact fields are null when not logged in; lines without services send an empty
                // list, and the postal code is sent only when the section requires one.
                var request = new NewCheckoutRequestDto
                {
                    OrderData = new CheckoutOrderDto
                    {
                        MarketId = Settings.SelectedMarket,
                        LanguageId = Settings.SelectedLanguageCode,
                        CustomerEmail = customer?.Email,
                        CustomerPhoneNumber = customer?.PhoneNumber,
                        CustomerStoreboxUserId = customer?.StoreboxUserId,
                        CheckoutOrderLines = _orderLines.Select(x => new OrderLineDto
                        {
                            ArticleId = x.ArticleId,
                            Quantity = x.Quantity,
                            SelectedServices = x.SelectedServices?.Select(s => new ServiceDto { ServiceId = s.ServiceId, Quantity = s.Quantity }).ToList() ?? new List<ServiceDto>()
                        }).ToList(),
                        Delivery = new DeliveryDto
                        {
                            ToPostalCode = Delivery.RequiresZipCode ? Delivery.ZipCode : null,
                            SelectedDeliveryOption = option.ToDto(),
                            DispatchingStoreId = Delivery.SelectedStore.Id
                        }
                    }
                };

                CheckoutContext context = await _checkoutService.CreateNewCheckoutAsync(request, CancellationToken.None).ConfigureAwait(false);
                // A missing result or missing checkout data shows the web service error and leaves
                // the user on this page.
                if (context?.CheckoutData == null)
                {
                    ShowWebServiceExceptionMessage();
                    return;
                }

                await NavigationHelper.NavigateToCheckoutOverviewAndPayPageAsync(context).ConfigureAwait(false);
            }
            finally
            {
                SetIsBusyX(false);
            }
        }
    }
}
