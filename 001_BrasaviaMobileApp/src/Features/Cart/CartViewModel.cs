/*
 * Presents the cart tab: reads the cart from the cart service, looks up each line's article and
 * stock, and shows the rows, the store's limitation notices and the price totals. RefreshAsync
 * runs on every visit. It builds the rows off the UI thread, swaps them into Items on the UI
 * thread, and then updates the limitations and the summary. Rows and other views report quantity,
 * service and discount changes through Messenger messages. Each handler writes to the cart service
 * and then recomputes the summary. Checkout opens a popup whose callbacks lead to
 * GoToCheckoutAsync, for either the in-app pay and collect flow or the web shop.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Brasavia.Mobile.App.Business.Common.Constants;
using Brasavia.Mobile.App.Business.Common.Helpers;
using Brasavia.Mobile.App.Business.Common.Service.Article;
using Brasavia.Mobile.App.Business.Common.Service.Cart;
using Brasavia.Mobile.App.Business.Common.Service.Checkout;
using Brasavia.Mobile.App.Business.Common.Service.Product;
using Brasavia.Mobile.App.Business.Common.Service.Stock;
using Brasavia.Mobile.App.Business.Common.Service.WishList;
using Brasavia.Mobile.App.Business.Startup.Market;
using Brasavia.Mobile.App.Common;
using Brasavia.Mobile.App.Common.Commands;
using Brasavia.Mobile.App.Common.Controls.List;
using Brasavia.Mobile.App.Common.Controls.Navigation;
using Brasavia.Mobile.App.Common.Controls.Stock;
using Brasavia.Mobile.App.Common.Extensions;
using Brasavia.Mobile.App.Common.Messages;
using Brasavia.Mobile.App.Common.Service.Localization;
using Brasavia.Mobile.App.Features.Find.ListHeader;
using Brasavia.Mobile.App.Features.Lists.Popup;
using Brasavia.Mobile.App.Features.Product.Item.Controls;
using GalaSoft.MvvmLight.Helpers;
using Xamarin.Essentials;

namespace Brasavia.Mobile.App.Features.Cart
{
    /// <summary>
    /// The cart tab: one row per cart line with its article, stock and price, the totals from the
    /// price service, the cart limitations of the store and the choice between pay and collect and
    /// the web shop.
    /// </summary>
    public class CartViewModel : PickableListViewmodel<CartItemViewModel>
    {
        private readonly ICartService _cartService;
        private readonly IArticleService _articleService;
        private readonly IStockService _stockService;
        private readonly IWishListService _wishListService;
        private readonly ICheckoutService _checkoutService;

        /// <summary>
        /// The two checkout-related busy flags both feed GoToCheckoutIsEnabled, so their setters
        /// raise that property as well.
        /// </summary>
        private bool _isBusyPreparingCheckout;
        private bool _isBusyRefreshingItems;
        private bool _isBusyGroup;
        private bool _hasSummary;
        private string _sumText;
        private string _discountText;
        private string _serviceHeaderText;
        private string _serviceText;
        /// <summary>
        /// Each command is created on its first read and kept in its field, so bindings and
        /// repeated reads get the same instance.
        /// </summary>
        private TapCommand _clear;
        private TapCommand _share;
        private TapCommand _saveAsList;
        private TapCommand _selectCheckoutType;
        private TapCommand<CartItemViewModel> _selectedItem;

        public CartViewModel(ICartService cartService, IArticleService articleService, IStockService stockService,
            IWishListService wishListService, ICheckoutService checkoutService)
        {
            _cartService = cartService;
            _articleService = articleService;
            _stockService = stockService;
            _wishListService = wishListService;
            _checkoutService = checkoutService;

            Title = AppResources.Common_Cart;
            // The header starts with no values; its store picker later decides StoreId.
            Header = new ProductListHeaderViewModel(null, null);
            CartLimitations = new ObservableRangeCollection<CartLimitationViewModel>();

            // The rows, the service list and the discount tiers send these; the cart is their only
            // receiver.
            Messenger.Register<CartItemQuantityChangedMessage>(this, OnQuantityChanged, true);
            // Each handler writes to the cart service or the row and then refreshes the totals;
            // see the handlers below.
            Messenger.Register<ServiceItemChangedMessage>(this, OnServiceChanged, true);
            Messenger.Register<DiscountItemChangedMessage>(this, OnDiscountChanged, true);
        }

        public ProductListHeaderViewModel Header { get; }

        public ObservableRangeCollection<CartLimitationViewModel> CartLimitations { get; }

        /// <summary>
        /// Computed from CartLimitations, so UpdateLimitationsAsync raises it by hand after the
        /// collection is replaced.
        /// </summary>
        public bool HasCartLimitations => CartLimitations.Any();

        /// <summary>
        /// Computed with no backing field, so the view only sees a change when RaiseItemsChanged is
        /// called after Items is modified.
        /// </summary>
        public bool HasItems => Items != null && Items.Any();

        /// <summary>
        /// A real store is chosen; the header's picker holds a "choose store" entry with id 0
        /// otherwise.
        /// </summary>
        public bool HasStore => StoreHelper.IsLocalStore(StoreId);

        /// <summary>
        /// Checkout needs at least one row and neither a refresh nor a checkout preparation in
        /// progress.
        /// </summary>
        public bool GoToCheckoutIsEnabled => HasItems && !IsBusyPreparingCheckout && !IsBusyRefreshingItems;

        public bool IsBusyPreparingCheckout
        {
            get => _isBusyPreparingCheckout;
            set
            {
                // The value is stored first, so that GoToCheckoutIsEnabled is re-read with the new
                // flag.
                Set(ref _isBusyPreparingCheckout, value);
                RaisePropertyChanged(() => GoToCheckoutIsEnabled);
            }
        }

        public bool IsBusyRefreshingItems
        {
            get => _isBusyRefreshingItems;
            set
            {
                // The same order as above: store the flag, then raise the derived
                // GoToCheckoutIsEnabled.
                Set(ref _isBusyRefreshingItems, value);
                RaisePropertyChanged(() => GoToCheckoutIsEnabled);
            }
        }

        public bool IsBusyGroup
        {
            get => _isBusyGroup;
            set => Set(ref _isBusyGroup, value);
        }

        public bool HasSummary
        {
            get => _hasSummary;
            set => Set(ref _hasSummary, value);
        }

        public string SumText
        {
            get => _sumText;
            set => Set(ref _sumText, value);
        }

        public string DiscountText
        {
            get => _discountText;
            set => Set(ref _discountText, value);
        }

        public string ServiceHeaderText
        {
            get => _serviceHeaderText;
            set => Set(ref _serviceHeaderText, value);
        }

        public string ServiceText
        {
            get => _serviceText;
            set => Set(ref _serviceText, value);
        }

        protected override string DeleteActionQuestionText => AppResources.Common_RemoveArticleListItemQuestion;

        /// <summary>
        /// The store picked in the header wins. Until the picker has a value, the saved store
        /// setting is used.
        /// </summary>
        private int StoreId => Header.StorePicker.Value?.Id ?? Settings.SelectedStoreId;

        /// <summary>
        /// A tap hands over to the row's own navigation command; a null item does nothing.
        /// </summary>
        public TapCommand<CartItemViewModel> SelectedItem => _selectedItem ??
            (_selectedItem = new TapCommand<CartItemViewModel>(item => item?.NavigateTo.Execute(null)));

        public TapCommand Clear => _clear ?? (_clear = new TapCommand(async () =>
        {
            // The clear only happens after the user confirms in the action sheet.
            if (!await CartDialogHelper.DisplayClearCartActionSheetAsync().ConfigureAwait(false))
                return;

            await _cartService.ClearCartAsync(CancellationToken.None).ConfigureAwait(false);
            // The refresh is awaited after the clear, so it reads the cart only after the service
            // has finished clearing it.
            await InternalRefreshAsync(null).ConfigureAwait(false);
        }));

        public TapCommand Share => _share ?? (_share = new TapCommand(async () =>
        {
            try
            {
                // The cart is read fresh from the service instead of from the rows, so the PDF
                // holds what the service has stored.
                CartModel cart = await _cartService.GetCartAsync(CancellationToken.None).ConfigureAwait(false);
                // The PDF is produced for the current store, language and market.
                byte[] pdf = await _cartService.GetCartPdfAsync(cart, StoreId, Settings.SelectedLanguageCode, Settings.SelectedMarket, CancellationToken.None).ConfigureAwait(false);
                // Any failure while reading, producing or sharing is logged and shown as an error
                // alert.
                await ShareFileAsync(AppResources.Common_Cart, pdf).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                Logger.TrackError(ex);
                await App.ShowErrorAlertAsync(string.Empty, string.Empty);
            }
        }));

        public TapCommand SaveAsList => _saveAsList ?? (_saveAsList = new TapCommand(async () =>
        {
            // The list is declared outside the try, so the confirmation after the catch can read
            // its name.
            WishListModel list;
            try
            {
                list = await CartDialogHelper.DisplayCreateWishListPromptAsync().ConfigureAwait(false);
                // A null list from the prompt ends the command with no alert.
                if (list == null)
                    return;

                CartModel cart = await _cartService.GetCartAsync(CancellationToken.None).ConfigureAwait(false);
                // Lines are added one call at a time. If a call fails part way, the lines added
                // before it stay on the list, and the error alert is shown.
                foreach (CartItemModel item in cart.Items)
                {
                    await _wishListService.AddOrUpdateItemAsync(list.ListId, item.ArticleId, item.Quantity, CancellationToken.None).ConfigureAwait(false);
                }
            }
            catch (Exception ex)
            {
                // Lists belong to a signed-in customer; without one the list cannot be made.
                Logger.TrackError(ex);
                await App.ShowErrorAlertAsync(string.Empty, string.Empty);
                return;
            }

            // This runs only when every line was added.
            Dispatcher.RunOnUiThread(() =>
            {
                // Example: a list named "Trip" gives "TRIP " followed by the confirmation text in
                // lower case.
                ConfirmationMessage = list.Name.ToUpperInvariant() + " " + AppResources.WishlistsView_CreateNewList_ConfirmationMessage.ToLowerInvariant();
            });
        }));

        /// <summary>
        /// Pay and collect needs a local store; the web shop is always offered.
        /// </summary>
        public TapCommand SelectCheckoutType => _selectCheckoutType ?? (_selectCheckoutType = new TapCommand(async () =>
        {
            // WeakAction holds this view model weakly, so the popup's callbacks do not keep the
            // cart view model alive.
            var viewModel = new SelectCheckoutTypePopupViewModel
            {
                ShowPayAndCollect = HasStore,
                ShowWebShop = true,
                PayAndCollectAction = new WeakAction(this, GoToPayAndCollect),
                WebShopAction = new WeakAction(this, GoToWebShop)
            };

            // The popup only collects the choice; the work is done by the callbacks set above.
            await App.AppShell.PopUp.PushAsync(new SelectCheckoutTypePopup { BindingContext = viewModel }).ConfigureAwait(false);
        }));

        /// <summary>
        /// Cart rows have no checked state, so the pickable list shows no state toggle for any row.
        /// </summary>
        public override bool GetItemState(int rowIndex) => false;

        public override bool HasItemStateSupport(int rowIndex) => false;

        /// <summary>
        /// Edit and delete are offered for every index that maps to a row.
        /// </summary>
        public override bool HasItemEditSupport(int rowIndex) => GetItemByIndex(rowIndex) != null;

        public override bool HasItemDeleteSupport(int rowIndex) => GetItemByIndex(rowIndex) != null;

        protected override async Task RefreshAsync(object parameter)
        {
            // IsBusyGroup covers the whole reload, including the limitations and the summary. The
            // finally clears it even when a step throws.
            Dispatcher.RunOnUiThread(() => IsBusyGroup = true);
            try
            {
                // The store is read once, so the rows, the stock and the limitations all use the
                // same store even if the picker changes during the awaits.
                int storeId = StoreId;
                CartModel cart = await _cartService.GetCartAsync(CancellationToken.None).ConfigureAwait(false);
                // The rows are built off the UI thread, with their articles and stock already
                // loaded, before anything on screen changes.
                List<CartItemViewModel> rows = await CreateRowsAsync(cart, storeId).ConfigureAwait(false);

                Dispatcher.RunOnUiThread(() =>
                {
                    // Items is replaced on the UI thread because the view observes it, and the
                    // computed flags are raised right after.
                    Items.ClearAndAdd(rows);
                    RaiseItemsChanged();
                });

                // UpdateLimitationsAsync catches its own errors. An exception from
                // UpdateSummaryAsync leaves RefreshAsync after the rows are already shown.
                await UpdateLimitationsAsync(storeId).ConfigureAwait(false);
                await UpdateSummaryAsync().ConfigureAwait(false);
            }
            finally
            {
                Dispatcher.RunOnUiThread(() => IsBusyGroup = false);
            }
        }

        protected override Task EditItemAsync(CartItemViewModel item)
        {
            // The edit action of a cart row is "add to list".
            item?.AddToWishList.Add.Execute(null);
            return Task.CompletedTask;
        }

        protected override async Task RemoveItemAsync(CartItemViewModel item)
        {
            if (item == null)
                return;

            // The row leaves the screen first; the cart service is updated after it, and then the
            // totals.
            Dispatcher.RunOnUiThread(() =>
            {
                Items.Remove(item);
                Items.HandleListItem(Items);
                RaiseItemsChanged();
            });

            // The totals are recomputed only after the service call, so they come from the cart
            // the service now holds.
            await _cartService.RemoveItemAsync(item.ArticleId, CancellationToken.None).ConfigureAwait(false);
            await UpdateSummaryAsync().ConfigureAwait(false);
        }

        protected override void WhenEnter()
        {
            // Both header callbacks run the same reload of the cart.
            Header.WhenEnter(IsLoaded, new WeakAction(this, Reload), new WeakAction(this, Reload));
            // The cart is changed from other tabs, so it is read again on every visit.
            Refresh.Execute(null);
        }

        protected override void WhenLeave()
        {
            Header.WhenLeave();
            // Clears the list-created confirmation, so it is not shown again on the next visit.
            Dispatcher.RunOnUiThread(() => ConfirmationMessage = null);
        }

        protected override void LanguageChanged()
        {
            // The title is read again from the resources, so it follows the new language before
            // the base handling runs.
            Title = AppResources.Common_Cart;
            base.LanguageChanged();
        }

        private void Reload()
        {
            Refresh.Execute(null);
        }

        /// <summary>
        /// All three properties are computed, so they are raised together whenever Items or the
        /// store may have changed.
        /// </summary>
        private void RaiseItemsChanged()
        {
            RaisePropertyChanged(() => HasItems);
            RaisePropertyChanged(() => HasStore);
            RaisePropertyChanged(() => GoToCheckoutIsEnabled);
        }

        /// <summary>
        /// Builds the rows in cart order; lines whose article is unknown are left out.
        /// </summary>
        private async Task<List<CartItemViewModel>> CreateRowsAsync(CartModel cart, int storeId)
        {
            // A null cart or a null line list gives no rows, and the article call is skipped.
            List<CartItemModel> lines = cart?.Items ?? new List<CartItemModel>();
            if (!lines.Any())
                return new List<CartItemViewModel>();

            // One call fetches the articles for all of the cart's ids at once.
            IEnumerable<ArticleModel> articles = await _articleService.GetArticlesAsync(lines.Select(x => x.ArticleId).ToList(), Settings.SelectedLanguageCode,
                Settings.SelectedMarket, storeId, ImageSize.Small, CancellationToken.None).ConfigureAwait(false);
            // GroupBy followed by First keeps the first article when an id comes back twice, so
            // ToDictionary cannot throw on a duplicate key. A null result gives an empty map.
            Dictionary<string, ArticleModel> byId = (articles ?? Enumerable.Empty<ArticleModel>()).GroupBy(x => x.ArticleId).ToDictionary(x => x.Key, x => x.First());

            // Lines whose article id is missing from the map are dropped. Example: lines A, B and
            // C with articles returned only for A and C give two rows, A and then C. Each row's
            // add and remove actions are weak references back to this view model's edit and remove
            // methods.
            List<CartItemViewModel> rows = lines.Where(x => byId.ContainsKey(x.ArticleId))
                .Select(x => new CartItemViewModel(x, byId[x.ArticleId], storeId)
                {
                    Add = new WeakFunc<CartItemViewModel, Task>(EditItemAsync),
                    Remove = new WeakFunc<CartItemViewModel, Task>(RemoveItemAsync),
                    DeleteActionQuestionText = DeleteActionQuestionText
                }).ToList();

            // Stock and shelf data for all rows are loaded in one helper call for the chosen
            // store.
            await UpdateStockHelper.UpdateStockAndShelfForArticlesAsync(storeId, rows, _stockService, CancellationToken.None, false).ConfigureAwait(false);
            // When the active store has no stock entry, the available quantity counts as 0.
            foreach (CartItemViewModel row in rows)
            {
                // The stock arrived after the row was built, so the warning is computed again.
                row.AvailableStockQuantity = row.StockAndStore.GetActiveStoreInfo()?.Quantity ?? 0;
                // The warning depends on the available stock, so it is computed only after that
                // value is set.
                row.WarningText = CartItemHelper.GetWarningText(row);
                row.UpdateLocation();
            }

            return rows;
        }

        private async Task UpdateLimitationsAsync(int storeId)
        {
            try
            {
                // The notices depend on the chosen store and language.
                IEnumerable<CartLimitationModel> limitations = await _checkoutService.GetCartLimitationTextAsync(storeId, Settings.SelectedLanguageCode, CancellationToken.None).ConfigureAwait(false);
                // A null result and entries with null or empty text are dropped.
                List<CartLimitationViewModel> viewModels = (limitations ?? Enumerable.Empty<CartLimitationModel>())
                    .Where(x => !string.IsNullOrEmpty(x?.Text)).Select(x => new CartLimitationViewModel(x)).ToList();

                Dispatcher.RunOnUiThread(() =>
                {
                    CartLimitations.ClearAndAdd(viewModels);
                    RaisePropertyChanged(() => HasCartLimitations);
                });
            }
            catch (Exception ex)
            {
                // The notices are extra information; the cart is shown without them.
                Logger.TrackError(ex);
            }
        }

        /// <summary>
        /// Totals come from the price service for the whole cart, so discounts over several lines
        /// and the chosen services are included.
        /// </summary>
        private async Task UpdateSummaryAsync()
        {
            CartModel cart = await _cartService.GetCartAsync(CancellationToken.None).ConfigureAwait(false);
            // An empty or missing cart hides the summary without calling the price service.
            if (cart?.Items == null || !cart.Items.Any())
            {
                Dispatcher.RunOnUiThread(() => HasSummary = false);
                return;
            }

            // The price request uses the same order lines, services included, that checkout would
            // send.
            ShoppingListPriceDto price = await _wishListService.GetPriceAsync(CreateCheckoutList(cart).Items, Settings.SelectedMarket, Settings.SelectedLanguageCode, CancellationToken.None).ConfigureAwait(false);
            string currency = MarketLanguageService.GetShortCurrencyCodeForMarket(Settings.SelectedMarket);

            Dispatcher.RunOnUiThread(() =>
            {
                SumText = price.TotalAmount.ToPriceString(currency);
                // The discount and service texts stay null when their amount is 0, so the view can
                // hide them. Example: a TotalDiscountedAmount of 5 gives "-" followed by the price
                // string for 5.
                DiscountText = price.TotalDiscountedAmount > 0 ? "-" + price.TotalDiscountedAmount.ToPriceString(currency) : null;
                ServiceHeaderText = price.TotalAmountServices > 0 ? AppResources.Common_Addons : null;
                ServiceText = price.TotalAmountServices > 0 ? price.TotalAmountServices.ToPriceString(currency) : null;
                HasSummary = true;
            });
        }

        /// <summary>
        /// This is async void because it is a messenger callback. Nothing awaits it, so every error
        /// is caught and logged here.
        /// </summary>
        private async void OnQuantityChanged(CartItemQuantityChangedMessage message)
        {
            try
            {
                // The cart service is updated first, so the summary below prices the new quantity.
                await _cartService.AddOrUpdateItemAsync(message.ArticleId, message.Quantity, CancellationToken.None).ConfigureAwait(false);

                // Only the first row with the message's article id gets its warning recomputed; a
                // missing row is skipped.
                CartItemViewModel row = Items.FirstOrDefault(x => x.ArticleId == message.ArticleId);
                if (row != null)
                {
                    Dispatcher.RunOnUiThread(() => row.WarningText = CartItemHelper.GetWarningText(row));
                }

                await UpdateSummaryAsync().ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                Logger.TrackError(ex);
            }
        }

        private async void OnServiceChanged(ServiceItemChangedMessage message)
        {
            try
            {
                // IsSelected decides whether the service is added to or removed from that
                // article's cart line.
                if (message.IsSelected)
                    await _cartService.AddServiceAsync(message.ArticleId, message.ServiceId, CancellationToken.None).ConfigureAwait(false);
                else
                    await _cartService.RemoveServiceAsync(message.ArticleId, message.ServiceId, CancellationToken.None).ConfigureAwait(false);

                await UpdateSummaryAsync().ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                Logger.TrackError(ex);
            }
        }

        /// <summary>
        /// Choosing a "buy more" tier sets the row to that quantity, which the row then reports as a
        /// quantity change.
        /// </summary>
        private void OnDiscountChanged(DiscountItemChangedMessage message)
        {
            // A message for an article that has no row is ignored.
            CartItemViewModel row = Items.FirstOrDefault(x => x.ArticleId == message.ArticleId);
            if (row == null)
                return;

            Dispatcher.RunOnUiThread(() => row.Quantity = message.Quantity);
        }

        private void GoToPayAndCollect()
        {
            // The task is discarded, but GoToCheckoutAsync catches and logs its own errors, so
            // none goes unobserved.
            _ = GoToCheckoutAsync(true);
        }

        private void GoToWebShop()
        {
            _ = GoToCheckoutAsync(false);
        }

        private async Task GoToCheckoutAsync(bool payAndCollect)
        {
            // The busy flag is cleared in the finally, and that includes the early return for an
            // empty cart.
            Dispatcher.RunOnUiThread(() => IsBusyPreparingCheckout = true);
            try
            {
                CartModel cart = await _cartService.GetCartAsync(CancellationToken.None).ConfigureAwait(false);
                // An empty cart ends the method with no navigation and no message.
                if (cart?.Items == null || !cart.Items.Any())
                    return;

                // Pay and collect stays in the app and passes the built checkout list; the web
                // shop gets the raw lines.
                if (payAndCollect)
                {
                    await NavigationHelper.NavigateToCheckoutPageAsync(CreateCheckoutList(cart)).ConfigureAwait(false);
                }
                else
                {
                    // Each line is sent as its article id, quantity and service ids, and a line
                    // without services sends an empty list. The store name is null when the picker
                    // has no value.
                    await _checkoutService.GoToWebCheckoutAsync(cart.Items.Select(x => (x.ArticleId, x.Quantity, x.SelectedServices?.Select(s => s.ServiceId) ?? Enumerable.Empty<string>())),
                        Settings.SelectedMarket, Settings.SelectedLanguageCode, StoreId, Header.StorePicker.Value?.Name, CancellationToken.None).ConfigureAwait(false);
                }
            }
            catch (Exception ex)
            {
                Logger.TrackError(ex);
                await App.ShowErrorAlertAsync(string.Empty, string.Empty);
            }
            finally
            {
                Dispatcher.RunOnUiThread(() => IsBusyPreparingCheckout = false);
            }
        }

        /// <summary>
        /// ArticlesWithQuantity sums the quantities per article, while Items keeps one order line
        /// per cart line. Example: lines A×2 and A×3 give ArticlesWithQuantity {A: 5} and two order
        /// lines. A line with null services gets an empty service list, and cart.Items must not be
        /// null.
        /// </summary>
        public static CheckoutListModel CreateCheckoutList(CartModel cart)
        {
            return new CheckoutListModel
            {
                ArticlesWithQuantity = cart.Items.GroupBy(x => x.ArticleId).ToDictionary(x => x.Key, x => x.Sum(i => i.Quantity)),
                Items = cart.Items.Select(x => new OrderLineModel
                {
                    ArticleId = x.ArticleId,
                    Quantity = x.Quantity,
                    SelectedServices = x.SelectedServices?.Select(s => new ServiceItemModel(s.ServiceId, s.Quantity)).ToList() ?? new List<ServiceItemModel>()
                }).ToList()
            };
        }

        /// <summary>
        /// Writes the PDF to the cache folder and hands it to the system share sheet.
        /// </summary>
        internal static async Task ShareFileAsync(string title, byte[] pdf)
        {
            // Nothing is shared when the PDF is null or empty.
            if (pdf == null || pdf.Length == 0)
                return;

            // Spaces in the title become underscores. Writing the same title again overwrites the
            // earlier file in the cache folder.
            string path = Path.Combine(FileSystem.CacheDirectory, title.Replace(' ', '_') + ".pdf");
            File.WriteAllBytes(path, pdf);
            await Xamarin.Essentials.Share.RequestAsync(new ShareFileRequest(title, new ShareFile(path, "application/pdf"))).ConfigureAwait(false);
        }
    }
}
