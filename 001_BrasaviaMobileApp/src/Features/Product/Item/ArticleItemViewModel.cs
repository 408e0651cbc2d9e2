/*
 * Builds the view model for one article row in a list. The constructor first creates child view
 * models for the wish list, cart, empty-stock notification, specifications, model compatibilities
 * and chemical information. Populate then copies the ArticleModel into those children and into the
 * shared base through PopulateBase. Tapping the image opens a single-image browser if it was
 * enabled. Tapping the row runs the base NavigateTo command, which looks up the article's product
 * and opens its page on the UI thread.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Brasavia.Mobile.App.Business.Common.Service.Cart;
using Brasavia.Mobile.App.Business.Common.Service.Document;
using Brasavia.Mobile.App.Business.Common.Service.Product;
using Brasavia.Mobile.App.Business.Common.Service.Stock;
using Brasavia.Mobile.App.Common.Commands;
using Brasavia.Mobile.App.Common.Controls;
using Brasavia.Mobile.App.Common.Controls.Navigation;
using Brasavia.Mobile.App.Common.Service.Localization;
using Brasavia.Mobile.App.Common.Service.Logging;
using Brasavia.Mobile.App.Features.Product.Helper;
using Brasavia.Mobile.App.Features.Product.Item.Controls;
using Brasavia.Mobile.App.Features.Product.Sections;
using Brasavia.Mobile.App.Styles;
using Xamarin.Essentials;

namespace Brasavia.Mobile.App.Features.Product.Item
{
    public class ArticleItemViewModel : ItemBaseViewModel
    {
        #region Private
        private ArticleModel _model;

        // flag
        private bool _showImageViewer;
        private string _grouping;
        private string _articleId;
        private string _description;
        #endregion

        /// <summary>
        /// The base receives false for showEnergyBadges, so this item's badges exclude energy
        /// badges. The energy declaration document reaches the base only through PopulateBase.
        /// </summary>
        public ArticleItemViewModel(ArticleModel model, int storeId, bool showLocation, bool showStockIndicator, bool showImageViewer, DocumentModel energyDeclarationDocument)
            : base(showLocation, showStockIndicator, false)
        {
            _showImageViewer = showImageViewer;

            AddToWishList = new AddToWishListViewModel(ViewModelLocator.WishListService);
            AddToCart = new AddToCartViewModel(ViewModelLocator.CartService);
            NotifyEmptyStock = new NotifyEmptyStockViewModel(ViewModelLocator.CustomerService, ViewModelLocator.StoreService);
            Specifications = new SpecificationsViewModel();
            ModelCompatibilities = new ModelCompatibilitiesViewModel();
            ChemicalInformation = new ChemicalInformationViewModel();

            // Populate must run after the child view models are created, because it calls their
            // PreSet and Refresh methods.
            Populate(model, storeId, energyDeclarationDocument);
        }

        public AddToWishListViewModel AddToWishList { get; }
        public AddToCartViewModel AddToCart { get; }
        public NotifyEmptyStockViewModel NotifyEmptyStock { get; }
        public SpecificationsViewModel Specifications { get; }
        public ModelCompatibilitiesViewModel ModelCompatibilities { get; }
        public ChemicalInformationViewModel ChemicalInformation { get; }

        // Properties
        public string Grouping
        {
            get => _grouping;
            set => Set(ref _grouping, value);
        }

        public string MainImageLargeUrl { get; private set; } // is updated within Populate()

        public string ArticleId
        {
            get => _articleId;
            set => Set(ref _articleId, value);
        }

        public string Description
        {
            get => _description;
            set
            {
                Set(ref _description, value);
                // HasDescription is computed from _description, so its change is raised by hand
                // after every set.
                RaisePropertyChanged(() => HasDescription);
            }
        }

        public bool HasDescription => !string.IsNullOrEmpty(_description);

        /// <summary>
        /// A border is shown only when the chemical information section is not loaded and the item
        /// is not the last in the list.
        /// </summary>
        public bool ShowBorder => !ChemicalInformation.IsLoaded && !IsLastItem;

        #region Command
        private TapCommand _showImage;
        public TapCommand ShowImage
        {
            // The command is created on first access and then reused.
            get => _showImage ?? (_showImage = new TapCommand(() =>
            {
                // The command does nothing unless the constructor's showImageViewer flag was true.
                if (!_showImageViewer)
                {
                    return;
                }

                // Shows only the extra-large main image, starting at index 0. The close callback
                // ignores the index and closes the browser.
                ImageBrowser imageBrowser = new ImageBrowser
                {
                    Images = new List<ImageBrowserModel> { new ImageBrowserModel { ImageUrl = _model.MainImageXLargeUrl } },
                    BackgroundColor = StyleHelper.BrasaviaGreyLight2Color,
                    StartIndex = 0,
                    CloseButtonPressed = (index) => ImageBrowser.Close(),
                };
                imageBrowser.Show();
            }));
        }
        #endregion

        #region Private
        private void Populate(ArticleModel model, int storeId, DocumentModel energyDeclarationDocument)
        {
            // A null model throws ArgumentException before any property is set.
            _model = model ?? throw new ArgumentException("no article model");
            Grouping = _model.Grouping;
            MainImageLargeUrl = model.MainImageLargeUrl;
            Title = model.Name;
            // Joins the localized label and the formatted article id with a single space.
            ArticleIdText = AppResources.ProductItemViewCell_Art + " " + _model?.ArticleIdFormatted;
            ArticleId = _model?.ArticleId ?? string.Empty;
            Description = _model.Description;
            // When AllStoresStockInfo is null, StockAndStore is not updated. Otherwise the list is
            // cast to IStockModel and evaluated for storeId.
            if (model.AllStoresStockInfo != null)
            {
                StockAndStore.UpdateStockAndLocation(model.AllStoresStockInfo.Cast<IStockModel>().ToList(), storeId);
            }

            AddToWishList.PreSet(model.ArticleId, model.Name, "unknown");
            AddToCart.PreSet(model.ArticleId, model.Name, "unknown", model.Discounts, true);
            // This call must come after the stock update, because the notify flag is read from
            // StockAndStore's error indicator or its coming-soon state.
            NotifyEmptyStock.PreSet(model.ArticleId, model.Name, StockAndStore.StockIndicator.ShowError || StockAndStore.IsComingSoon);
            Specifications.Refresh(model.Properties);
            ModelCompatibilities.Refresh(model.Models);
            ChemicalInformation.Refresh(model.ChemicalClassification);

            // Prices, badges, energy declaration and image come from the same model viewed as
            // IItemBaseModel. PopulateBase sets IsLoaded to true.
            PopulateBase(false, false, model.ArticleId, model, energyDeclarationDocument);
        }

        protected override async Task DoNavigationAsync()
        {
            // Searches by ArticleId using the stored store and language settings, and it cannot be
            // cancelled. ConfigureAwait(false) may let the rest run off the UI thread, which is
            // why the dispatcher is used below.
            ProductModel product = await ProductHelper.SearchForOneProductAsync(ArticleId, Settings.SelectedStoreId, Settings.SelectedLanguageCode, CancellationToken.None).ConfigureAwait(false);
            if (product == null)
            {
                // If no product is found, the error is logged and no navigation happens.
                Logger.TrackError(new Exception($"ArticleItemViewModel: Can't find product for article {ArticleId}"));
                return;
            }

            Dispatcher.RunOnUiThread(async () =>
            {
                // The product's all-stores stock info is cleared before navigating to its page.
                product.AllStoresStockInfo = null;
                await NavigationHelper.NavigateToProductPageAsync(product).ConfigureAwait(false);
            });
        }

        /// <summary>
        /// ShowBorder is computed and raises no notification of its own, so the owner calls this
        /// when IsLastItem or the chemical information changes.
        /// </summary>
        public void RefreshUI()
        {
            RaisePropertyChanged(() => ShowBorder);
        }
        #endregion
    }
}
