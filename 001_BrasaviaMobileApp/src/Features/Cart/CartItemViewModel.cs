/*
 * View model for one cart row: it is built from a cart entry and its article data, and it reports
 * quantity changes to the rest of the app. The constructor copies price, quantity, services,
 * discounts, stock and article flags through Populate, and only then subscribes to its own
 * PropertyChanged. After that, setting Quantity to zero calls the Remove delegate, and any other
 * quantity change is broadcast on the default Messenger. The Add and Remove delegates and
 * DeleteActionQuestionText are set from outside and used by the action-sheet command.
 * UpdateLocation fills the store location box on the UI thread.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Brasavia.Mobile.App.Business.Common.Helpers;
using Brasavia.Mobile.App.Business.Common.Service.Cart;
using Brasavia.Mobile.App.Business.Common.Service.Checkout;
using Brasavia.Mobile.App.Business.Common.Service.Product;
using Brasavia.Mobile.App.Business.Common.Service.Stock;
using Brasavia.Mobile.App.Business.Startup.Market;
using Brasavia.Mobile.App.Common;
using Brasavia.Mobile.App.Common.Commands;
using Brasavia.Mobile.App.Common.Extensions;
using Brasavia.Mobile.App.Common.Service.Localization;
using Brasavia.Mobile.App.Features.Lists.Controls;
using Brasavia.Mobile.App.Features.Product.Item;
using Brasavia.Mobile.App.Features.Product.Item.Controls;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Helpers;
using GalaSoft.MvvmLight.Messaging;
using Xamarin.Forms;

namespace Brasavia.Mobile.App.Features.Cart
{
    public class CartItemViewModel : ArticleItemViewModel
    {
        private readonly string _shortCurrencyCode;
        private readonly bool _isInitialized;
        private string _warningText;
        private bool _checked;
        private int _quantity;
        private int _availableStockQuantity;
        private bool _isAssemblyRequiredByPersonnel;
        private bool _isServicePackage;
        private bool _hasMaxQuantity;
        private int _maxQuantity;
        private decimal? _weight;
        private bool _notToBeSoldInWebShop;

        public LocationBoxViewModel Location { get; }
        public ObservableRangeCollection<ServiceItemViewModel> Services { get; }
        public ObservableRangeCollection<DiscountItemViewModel> Discounts { get; }
        public CartItemViewModel(
            CartItemModel listItemModel,
            ArticleModel model,
            int storeId)
            : base(model, storeId, true, true, false, null)
        {
            // The currency code is read once here, so AmountText keeps using the market that was
            // selected when the row was built.
            _shortCurrencyCode = MarketLanguageService.GetShortCurrencyCodeForMarket(Settings.SelectedMarket);

            Location = new LocationBoxViewModel();
            Services = new ObservableRangeCollection<ServiceItemViewModel>();
            Discounts = new ObservableRangeCollection<DiscountItemViewModel>();

            // A null cart entry gives quantity 0 and no selected services.
            Populate(model: model, quantity: listItemModel?.Quantity ?? 0, selectedServiceIds: listItemModel?.SelectedServices?.Select(x => x.ServiceId));
           
            _isInitialized = true;

            // Subscribing after Populate means the Quantity assignment made during population
            // neither removes the row nor sends a message.
            PropertyChanged += OnPropertyChanged;
        }

        private void OnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(Quantity))
            {
                // A quantity of zero means the item is being deleted, so no quantity-changed
                // message is sent for it.
                if (Quantity == 0)
                {
                    // execute Remove for deletion
                    Remove?.Execute(this);
                    return;
                }

                if (_isInitialized)
                {
                    Messenger.Default.Send(new CartItemQuantityChangedMessage(ArticleId, Quantity, this));
                }
                    
            }
        }

        public string WarningText
        {
            get => _warningText;
            set => Set(ref _warningText, value);
        }

        public string DeleteActionQuestionText { get; set; }

        public WeakFunc<CartItemViewModel, Task> Add { get; set; }

        public WeakFunc<CartItemViewModel, Task> Remove { get; set; }

        public decimal? Price { get; set; }

        /// <summary>
        /// Returns null when there is no price; otherwise the item-price label, a space, and the
        /// price formatted with the captured currency code.
        /// </summary>
        public string AmountText => Price == null ? null : AppResources.Common_ItemPrice + " " + Price.Value.ToPriceString(_shortCurrencyCode);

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
                // Returning early on an equal value avoids a second AmountText notification when
                // nothing changed.
                if (Quantity == value)
                    return;

                Set(ref _quantity, value);
                RaisePropertyChanged(() => AmountText);
            }
        }

        public int AvailableStockQuantity
        {
            get => _availableStockQuantity;
            set => Set(ref _availableStockQuantity, value);
        }

        public bool IsAssemblyRequiredByPersonnel
        {
            get => _isAssemblyRequiredByPersonnel;
            set => Set(ref _isAssemblyRequiredByPersonnel, value);
        }

        public bool IsServicePackage
        {
            get => _isServicePackage;
            set => Set(ref _isServicePackage, value);
        }

        public bool HasMaxQuantity
        {
            get => _hasMaxQuantity;
            set => Set(ref _hasMaxQuantity, value);
        }

        public int MaxQuantity
        {
            get => _maxQuantity;
            set => Set(ref _maxQuantity, value);
        }

        public decimal? Weight
        {
            get => _weight;
            set => Set(ref _weight, value);
        }

        /// <summary>
        /// Indicates whether an article is not to be sold in the webshop.
        /// </summary>
        public bool NotToBeSoldInWebShop
        {
            get => _notToBeSoldInWebShop;
            set => Set(ref _notToBeSoldInWebShop, value);
        }

        private TapCommand<CartItemViewModel> _additionalActions;
        /// <summary>
        /// The command is created on first access and reused after that. On iOS, or when the
        /// argument is null, it does nothing.
        /// </summary>
        public TapCommand<CartItemViewModel> AdditionalActions =>
            _additionalActions ?? (_additionalActions = new TapCommand<CartItemViewModel>(async (itemViewModel) =>
            {
                if (Device.RuntimePlatform == Device.iOS)
                    return;

                if (itemViewModel == null)
                    return;
              

                var addActionString = AppResources.Common_Add;
                var deleteActionString = AppResources.Common_Remove;

                var buttonResult = await Application.Current.MainPage.DisplayCustomActionSheet(
                    itemViewModel.Title,
                    AppResources.Alert_Cancel,
                    null,
                    addActionString,
                    deleteActionString);

                // The action sheet returns the text of the tapped button, so the choice is found
                // by comparing it with the localized Add and Remove strings; cancel or dismiss
                // matches neither.
                if (buttonResult == addActionString)
                {
                    Add?.Execute(itemViewModel);
                }
                else if (buttonResult == deleteActionString)
                {
                    // Removal needs a second confirmation, shown with DeleteActionQuestionText;
                    // the item is removed only if the Remove button is chosen again.
                    var confirmResult = await Application.Current.MainPage.DisplayCustomActionSheet(
                        DeleteActionQuestionText,
                        AppResources.Alert_Cancel,
                        deleteActionString);

                    if (confirmResult != deleteActionString)
                        return;

                    Remove?.Execute(itemViewModel);
                }
            }));

        public void UpdateLocation() => Dispatcher.RunOnUiThread(() =>
        {
            // IsLoaded is cleared first, so the location box stays hidden whenever the steps below
            // stop early.
            Location.IsLoaded = false;

            // Without a stock-and-store list, or for a virtual store, there is no physical
            // location to show.
            if (!StockAndStore.HasStockAndStoreList)
                return;

            if (StockAndStore.IsVirtualStore)
                return;

            var storeInfo = StockAndStore.GetActiveStoreInfo() as ArticleStockModel;

            var area = storeInfo.Area;

            Location.Update(storeInfo);

            Location.IsLoaded = true;
        });

        /// <summary>
        /// With a null model nothing is assigned, and the row keeps quantity 0 and empty
        /// collections.
        /// </summary>
        private void Populate(ArticleModel model, int quantity, IEnumerable<string> selectedServiceIds)
        {
            if (model == null)
                return;

            Price = model.Price;
            Quantity = quantity;
            // A service is marked selected only if its id is among the cart entry's selected ids;
            // null ids select none.
            Services.ClearAndAdd(model.Services.Select(x => new ServiceItemViewModel(x, articleId: model.ArticleId, quantity: quantity,
                                                                                     isSelected: selectedServiceIds?.Contains(x.ServiceId) ?? false)));
            // Only discounts whose quantity threshold is above the current quantity are kept. For
            // example, with quantity 2 and tiers at 2 and 3, only the tier at 3 is shown.
            Discounts.ClearAndAdd(model.Discounts.Where(x => x.Quantity > quantity)
                                                 .Select(x => new DiscountItemViewModel(x)));

            // If there is no stock helper or no active store info, available stock is 0.
            AvailableStockQuantity = StockAndStore?.GetActiveStoreInfo()?.Quantity ?? 0;
            IsAssemblyRequiredByPersonnel = model.IsAssemblyRequiredByPersonnel;
            IsServicePackage = BrasaviaIdHelper.IsServicePackage(model.ArticleId);
            HasMaxQuantity = model.HasMaxQuantity;
            MaxQuantity = model.MaxQuantity;
            Weight = model.Weight;
            NotToBeSoldInWebShop = model.NotToBeSoldInWebShop;

            // The warning is computed last because it is given this object, so it reads the values
            // assigned above.
            WarningText = CartItemHelper.GetWarningText(this);
        }
    }
}
