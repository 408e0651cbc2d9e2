/*
 * Presents one wish-list entry, built from a list item and an article model, and adds a quantity,
 * an optional unit price, a checked state and a store location box to the base article item.
 * AmountText is derived from Quantity, Price and the selected market's short currency code, and it
 * is re-announced whenever Quantity changes. The AdditionalActions command shows an action sheet
 * and passes the chosen edit, remove or pick action to the Edit, Remove and ChangeState delegates,
 * which the owner assigns after construction. UpdateLocation refreshes the location box on the UI
 * thread from the active store's stock data.
 */
using System;
using Brasavia.Mobile.App.Business.Common.Service.Product;
using Brasavia.Mobile.App.Business.Common.Service.Stock;
using Brasavia.Mobile.App.Business.Common.Service.WishList;
using Brasavia.Mobile.App.Business.Startup.Market;
using Brasavia.Mobile.App.Common.Commands;
using Brasavia.Mobile.App.Common.Extensions;
using Brasavia.Mobile.App.Common.Service.Localization;
using Brasavia.Mobile.App.Features.Lists.Controls;
using Brasavia.Mobile.App.Features.Product.Item;

namespace Brasavia.Mobile.App.Features.Lists
{
    public class WishListItemViewModel : ArticleItemViewModel
    {
        #region Fields

        /// <summary>
        /// Read once in the constructor, so a later market change does not alter the suffix shown
        /// in AmountText.
        /// </summary>
        private string _shortCurrencyCode;
        private bool _checked;
        private int _quantity;
        private TapCommand<WishListItemViewModel> _additionalActions;

        #endregion

        #region Properties

        public LocationBoxViewModel Location { get; }

        #endregion

        /// <summary>
        /// A null listItemModel gives Quantity 0, and a null model leaves Price null, so AmountText
        /// then shows only the quantity.
        /// </summary>
        public WishListItemViewModel(WishListItemModel listItemModel,
            ArticleModel model,
            int storeId) : base(model, storeId, true, true, false, null)
        {

            _shortCurrencyCode = MarketLanguageService.GetShortCurrencyCodeForMarket(Settings.SelectedMarket);

            Price = model?.Price;

            Quantity = listItemModel?.Quantity ?? 0;

            Location = new LocationBoxViewModel();
        }

        #region Public

        public string DeleteActionQuestionText { get; set; }

        public GalaSoft.MvvmLight.Helpers.WeakFunc<WishListItemViewModel, System.Threading.Tasks.Task> Edit { get; set; }
        public GalaSoft.MvvmLight.Helpers.WeakFunc<WishListItemViewModel, System.Threading.Tasks.Task> Remove { get; set; }
        public GalaSoft.MvvmLight.Helpers.WeakFunc<WishListItemViewModel, System.Threading.Tasks.Task> ChangeState { get; set; }

        public decimal? Price { get; set; }

        /// <summary>
        /// With Quantity 3 and no price this yields "3"; with a price it appends " x ", the price
        /// formatted to two decimals in the current culture, and the currency code.
        /// </summary>
        public string AmountText =>
            !Price.HasValue 
                ? $"{Quantity}" 
                : $"{Quantity} x {Price.Value:N2}{_shortCurrencyCode}";

        public bool Checked
        {
            get => _checked;
            set => Set(ref _checked, value);
        }

        public int Quantity
        {
            get => _quantity;
            set
            {
                // The early return stops a redundant AmountText change notification when the same
                // quantity is assigned again.
                if (value == Quantity)
                    return;

                Set(ref _quantity, value);
                RaisePropertyChanged(() => AmountText);
            }
        }

        /// <summary>
        /// Built lazily on first access and cached in the field afterwards. On iOS, or when the
        /// argument is null, it returns without showing any sheet.
        /// </summary>
        public TapCommand<WishListItemViewModel> AdditionalActions =>
            _additionalActions ?? (_additionalActions = new TapCommand<WishListItemViewModel>(async (itemViewModel) =>
            {
                if (Xamarin.Forms.Device.RuntimePlatform == Xamarin.Forms.Device.iOS || itemViewModel == null)
                    return;

                var editActionString = $"{AppResources.WishListView_ChangeAmount} {AppResources.WishListView_Amount.ToLowerInvariant()}";
                var deleteActionString = AppResources.Common_Remove;
                // The third label switches between restore and pick, depending on whether the item
                // is already checked.
                var pickActionString = itemViewModel.Checked ? AppResources.WishListView_Restore :AppResources.WishListView_Pick;

                var result = await Xamarin.Forms.Application.Current.MainPage.DisplayCustomActionSheet(
                    itemViewModel.Title,
                    AppResources.Alert_Cancel,
                    null,
                    editActionString,
                    deleteActionString,
                    pickActionString);

                // The sheet's result is matched by label text, so each branch relies on the three
                // labels being different strings.
                if (result == editActionString)
                {
                    // Each delegate is null-checked, so a choice whose delegate was never assigned
                    // does nothing.
                    this.Edit?.Execute(itemViewModel);
                }
                else if (result == deleteActionString)
                {
                    var deleteResult = await Xamarin.Forms.Application.Current.MainPage.DisplayCustomActionSheet(
                        DeleteActionQuestionText,
                        AppResources.Alert_Cancel,
                        deleteActionString);

                    // Removal needs a second confirmation; cancelling or dismissing the sheet
                    // returns the cancel label, which never equals the delete label, so nothing is removed.
                    if (deleteResult != deleteActionString)
                        return;

                    this.Remove?.Execute(itemViewModel);
                }
                else if (result == pickActionString)
                {
                    this.ChangeState?.Execute(itemViewModel);
                }

            }, false));

        public void UpdateLocation()
        {
            Dispatcher.RunOnUiThread(() =>
            {
                // The flag is cleared first, so an item with no store list, or with a virtual
                // store, ends up with its location box marked as not loaded.
                Location.IsLoaded = false;

                if (!this.StockAndStore.HasStockAndStoreList || this.StockAndStore.IsVirtualStore)
                    return;

                var storeData = this.StockAndStore.GetActiveStoreInfo() as ArticleStockModel;
                _ = storeData.Area;

                Location.Update(storeData);
                // The box is marked loaded only after Update has filled it from the store data.
                Location.IsLoaded = true;
            });
        }

        #endregion
    }
}
