/*
 * Shows one wish list, whose id arrives as JSON in the navigation cache and whose title comes from
 * the query. RefreshAsync reads the list, its picked states, article data and stock for one store,
 * then replaces the rows in a single UI-thread step. Row edits, removals and picks change the UI
 * and call the wish list service for the same list id, and clearing reloads afterwards. Adding to
 * the cart first asks whether to replace or keep the cart's items when the cart is not empty, then
 * sends the displayed rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Brasavia.Mobile.App.Business.Common.Constants;
using Brasavia.Mobile.App.Business.Common.Service.Article;
using Brasavia.Mobile.App.Business.Common.Service.Cart;
using Brasavia.Mobile.App.Business.Common.Service.Product;
using Brasavia.Mobile.App.Business.Common.Service.Stock;
using Brasavia.Mobile.App.Business.Common.Service.WishList;
using Brasavia.Mobile.App.Common.Commands;
using Brasavia.Mobile.App.Common.Controls.List;
using Brasavia.Mobile.App.Common.Controls.Stock;
using Brasavia.Mobile.App.Common.Service.Localization;
using Brasavia.Mobile.App.Features.Cart;
using Brasavia.Mobile.App.Features.Find.ListHeader;
using Brasavia.Mobile.App.Features.Lists.Dialog;
using Brasavia.Mobile.App.Features.Lists.Popup;
using GalaSoft.MvvmLight.Helpers;
using Newtonsoft.Json;
using Xamarin.Forms;

namespace Brasavia.Mobile.App.Features.Lists
{
    /// <summary>
    /// One wish list, opened as "wishlist?cachekey=&lt;list id as JSON&gt;&amp;title=&lt;name&gt;".
    /// Rows can be picked (checked off), given another amount, removed, and the whole list can be
    /// cleared, shared as a PDF or put into the cart.
    /// </summary>
    [QueryProperty(nameof(ListTitle), "title")]
    public class WishListViewModel : PickableListViewmodel<WishListItemViewModel>
    {
        private readonly IWishListService _wishListService;
        private readonly ICartService _cartService;
        private readonly IArticleService _articleService;
        private readonly IStockService _stockService;

        /// <summary>
        /// Set by UseNavigationCache and passed to every wish list service call.
        /// </summary>
        private Guid? _listId;
        /// <summary>
        /// Result of the last refresh, used for the title fallback; Share fetches the list again
        /// instead.
        /// </summary>
        private WishListModel _list;
        private bool _isBusyGroup;
        private TapCommand<WishListItemViewModel> _changeItemStateCommand;
        private TapCommand<WishListItemViewModel> _selectedItem;
        private TapCommand _addProductsToCart;
        private TapCommand _clear;
        private TapCommand _share;

        public WishListViewModel(IWishListService wishListService, ICartService cartService, IArticleService articleService, IStockService stockService)
        {
            _wishListService = wishListService;
            _cartService = cartService;
            _articleService = articleService;
            _stockService = stockService;

            // A header built with both arguments null; its store picker decides StoreId.
            Header = new ProductListHeaderViewModel(null, null);
        }

        public ProductListHeaderViewModel Header { get; }

        public Guid? ListId => _listId;

        public string ListTitle
        {
            get => Title;
            set => Title = value;
        }

        /// <summary>
        /// Not raised by the collection itself; each change to Items raises it by hand.
        /// </summary>
        public bool HasItems => Items != null && Items.Any();

        public bool IsBusyGroup
        {
            get => _isBusyGroup;
            set => Set(ref _isBusyGroup, value);
        }

        protected override string DeleteActionQuestionText => AppResources.Common_RemoveArticleListItemQuestion;

        /// <summary>
        /// The store chosen in the header picker, or the app's selected store while none is chosen.
        /// </summary>
        private int StoreId => Header.StorePicker.Value?.Id ?? Settings.SelectedStoreId;

        public TapCommand<WishListItemViewModel> ChangeItemStateCommand => _changeItemStateCommand ??
            (_changeItemStateCommand = new TapCommand<WishListItemViewModel>(async item => await ChangeStateAsync(item).ConfigureAwait(false)));

        /// <summary>
        /// Tapping a row runs its own navigation command; a null row is ignored.
        /// </summary>
        public TapCommand<WishListItemViewModel> SelectedItem => _selectedItem ??
            (_selectedItem = new TapCommand<WishListItemViewModel>(item => item?.NavigateTo.Execute(null)));

        /// <summary>
        /// With products already in the cart the user chooses to replace them or to keep them.
        /// </summary>
        public TapCommand AddProductsToCart => _addProductsToCart ?? (_addProductsToCart = new TapCommand(async () =>
        {
            int count = await _cartService.GetCartItemsCountAsync(CancellationToken.None).ConfigureAwait(false);
            // An empty cart needs no question, so the items are added without clearing.
            if (count == 0)
            {
                await AddAllToCartAsync(false).ConfigureAwait(false);
                return;
            }

            // The popup's buttons call back through weak actions, so it does not keep this view
            // model alive; the command ends once the popup is shown, and the adding happens after
            // the user chooses.
            var viewModel = new AddProductsToCartPopupViewModel
            {
                ClearCartItemsAction = new WeakAction(this, ReplaceCart),
                KeepCartItemsAction = new WeakAction(this, KeepCart)
            };
            await App.AppShell.PopUp.PushAsync(new AddProductsToCartPopup { BindingContext = viewModel }).ConfigureAwait(false);
        }));

        public TapCommand Clear => _clear ?? (_clear = new TapCommand(async () =>
        {
            // Nothing happens unless the user confirms the action sheet.
            if (!await WishListDialogHelper.DisplayClearListActionSheet().ConfigureAwait(false))
                return;

            await _wishListService.ClearListAsync(_listId, CancellationToken.None).ConfigureAwait(false);
            // Reloads so the rows reflect the cleared list.
            await InternalRefreshAsync(null).ConfigureAwait(false);
        }));

        public TapCommand Share => _share ?? (_share = new TapCommand(async () =>
        {
            try
            {
                // The list is fetched again for the PDF, which is built for the current StoreId;
                // the share title falls back to a resource text when the list has no name.
                WishListModel list = await _wishListService.GetListAsync(_listId, CancellationToken.None).ConfigureAwait(false);
                byte[] pdf = await _wishListService.GetWishListPdfAsync(list, StoreId, Settings.SelectedLanguageCode, Settings.SelectedMarket, CancellationToken.None).ConfigureAwait(false);
                await CartViewModel.ShareFileAsync(string.IsNullOrEmpty(list?.Name) ? AppResources.WishListView_SharedFileTitle : list.Name, pdf).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                Logger.TrackError(ex);
                await App.ShowErrorAlertAsync(string.Empty, string.Empty);
            }
        }));

        /// <summary>
        /// Rows that GetItemByIndex cannot find report no state and no state, edit or delete
        /// support.
        /// </summary>
        public override bool GetItemState(int rowIndex) => GetItemByIndex(rowIndex)?.Checked ?? false;

        public override bool HasItemStateSupport(int rowIndex) => GetItemByIndex(rowIndex) != null;

        public override bool HasItemEditSupport(int rowIndex) => GetItemByIndex(rowIndex) != null;

        public override bool HasItemDeleteSupport(int rowIndex) => GetItemByIndex(rowIndex) != null;

        protected override void UseNavigationCache(string cachedJson)
        {
            if (!string.IsNullOrEmpty(cachedJson))
            {
                // The cached JSON holds the list id; an empty value keeps the current id and load
                // state.
                _listId = JsonConvert.DeserializeObject<Guid?>(cachedJson);
                IsLoaded = false;
            }
        }

        protected override async Task RefreshAsync(object parameter)
        {
            Dispatcher.RunOnUiThread(() => IsBusyGroup = true);
            try
            {
                // Captured once so articles, rows and stock all use the same store even if the
                // picker changes during the load.
                int storeId = StoreId;
                _list = await _wishListService.GetListAsync(_listId, CancellationToken.None).ConfigureAwait(false);
                List<WishListItemModel> lines = _list?.Items ?? new List<WishListItemModel>();
                // Picked states are fetched only when the list has lines; null states leave every
                // row unchecked.
                List<WishListItemStateModel> states = lines.Any()
                    ? await _wishListService.GetListItemStatesAsync(_listId).ConfigureAwait(false)
                    : null;

                List<WishListItemViewModel> rows = new List<WishListItemViewModel>();
                if (lines.Any())
                {
                    IEnumerable<ArticleModel> articles = await _articleService.GetArticlesAsync(lines.Select(x => x.ArticleId).ToList(), Settings.SelectedLanguageCode,
                        Settings.SelectedMarket, storeId, ImageSize.Small, CancellationToken.None).ConfigureAwait(false);
                    Dictionary<string, ArticleModel> byId = (articles ?? Enumerable.Empty<ArticleModel>()).GroupBy(x => x.ArticleId).ToDictionary(x => x.Key, x => x.First());

                    // Lines without returned article data get no row. A row is checked when any
                    // state for its article is marked picked, and its callbacks are weak delegates
                    // to this view model.
                    rows = lines.Where(x => byId.ContainsKey(x.ArticleId)).Select(x => new WishListItemViewModel(x, byId[x.ArticleId], storeId)
                    {
                        Checked = states?.Any(s => s.ArticleId == x.ArticleId && s.IsPicked) ?? false,
                        Edit = new WeakFunc<WishListItemViewModel, Task>(EditItemAsync),
                        Remove = new WeakFunc<WishListItemViewModel, Task>(RemoveItemAsync),
                        ChangeState = new WeakFunc<WishListItemViewModel, Task>(ChangeStateAsync),
                        DeleteActionQuestionText = DeleteActionQuestionText
                    }).ToList();

                    // Stock and shelf data are filled in before the rows are shown, and each row's
                    // location is updated after that.
                    await UpdateStockHelper.UpdateStockAndShelfForArticlesAsync(storeId, rows, _stockService, CancellationToken.None, false).ConfigureAwait(false);
                    rows.ForEach(x => x.UpdateLocation());
                }

                Dispatcher.RunOnUiThread(() =>
                {
                    // A title from the query wins; the list name is only a fallback.
                    if (string.IsNullOrEmpty(Title) && _list != null)
                        Title = _list.Name;

                    Items.ClearAndAdd(rows);
                    RaisePropertyChanged(() => HasItems);
                });
            }
            finally
            {
                // Cleared in finally so a failed load does not leave the busy state on.
                Dispatcher.RunOnUiThread(() => IsBusyGroup = false);
            }
        }

        /// <summary>
        /// Edit is "change amount": a numeric prompt prefilled with the current amount; 0 or less
        /// removes the row.
        /// </summary>
        protected override async Task EditItemAsync(WishListItemViewModel item)
        {
            if (item == null)
                return;

            string answer = await Application.Current.MainPage.DisplayPromptAsync(AppResources.WishListView_ChangeAmount, item.Title, AppResources.Alert_OK,
                AppResources.Alert_Cancel, null, -1, Keyboard.Numeric, item.Quantity.ToString()).ConfigureAwait(false);
            // Cancel, non-numeric input or an unchanged amount does nothing.
            if (!int.TryParse(answer, out int quantity) || quantity == item.Quantity)
                return;

            // Example: with amount 3, entering 0 or -1 removes the row, while entering 5 saves 5
            // and then shows it.
            if (quantity <= 0)
            {
                await RemoveItemAsync(item).ConfigureAwait(false);
                return;
            }

            await _wishListService.EditListItemAsync(_listId, item.ArticleId, quantity, CancellationToken.None).ConfigureAwait(false);
            // Unlike removal, the row changes only after the service call returns.
            Dispatcher.RunOnUiThread(() => item.Quantity = quantity);
        }

        protected override async Task RemoveItemAsync(WishListItemViewModel item)
        {
            if (item == null)
                return;

            // The row is taken out of the UI before the service call is made.
            Dispatcher.RunOnUiThread(() =>
            {
                Items.Remove(item);
                Items.HandleListItem(Items);
                RaisePropertyChanged(() => HasItems);
            });

            await _wishListService.RemoveItemAsync(_listId, item.ArticleId, CancellationToken.None).ConfigureAwait(false);
        }

        /// <summary>
        /// Picks a row that is not picked and restores one that is.
        /// </summary>
        public async Task ChangeStateAsync(WishListItemViewModel item)
        {
            if (item == null)
                return;

            // Flipped locally first, and the service gets the new value; e.g. an unchecked row is
            // sent as picked.
            bool picked = !item.Checked;
            Dispatcher.RunOnUiThread(() => item.Checked = picked);
            await _wishListService.EditListItemStateAsync(_listId, item.ArticleId, picked, CancellationToken.None).ConfigureAwait(false);
        }

        protected override void WhenEnter()
        {
            // Both actions handed to the header run Reload; the header also gets IsLoaded.
            Header.WhenEnter(IsLoaded, new WeakAction(this, Reload), new WeakAction(this, Reload));
            if (!IsLoaded)
                Refresh.Execute(null);
        }

        protected override void WhenLeave()
        {
            Header.WhenLeave();
            // Clears the added-to-cart message so it is not shown on the next visit.
            Dispatcher.RunOnUiThread(() => ConfirmationMessage = null);
        }

        private void Reload()
        {
            Refresh.Execute(null);
        }

        private void ReplaceCart()
        {
            // Fire and forget; AddAllToCartAsync catches and logs its own errors.
            _ = AddAllToCartAsync(true);
        }

        private void KeepCart()
        {
            _ = AddAllToCartAsync(false);
        }

        private async Task AddAllToCartAsync(bool clearCart)
        {
            try
            {
                // Replacing empties the cart before adding.
                if (clearCart)
                    await _cartService.ClearCartAsync(CancellationToken.None).ConfigureAwait(false);

                // Kept cart lines get the list's amounts added to theirs.
                List<(string articleId, int quantity)> items = Items.Select(x => (x.ArticleId, x.Quantity)).ToList();
                // Only the displayed rows are sent, with their current amounts.
                await _cartService.AddItemsAsync(items, CancellationToken.None).ConfigureAwait(false);

                // The confirmation appears only after the add succeeded.
                Dispatcher.RunOnUiThread(() => ConfirmationMessage = AppResources.WishList_ProductsAddedToCart);
            }
            catch (Exception ex)
            {
                Logger.TrackError(ex);
                await App.ShowErrorAlertAsync(string.Empty, string.Empty);
            }
        }
    }
}
