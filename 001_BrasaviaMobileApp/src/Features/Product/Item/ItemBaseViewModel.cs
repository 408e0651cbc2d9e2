/*
 * Holds the state shared by article and product list items. The constructor creates the stock and
 * store, price, badge and energy-declaration child view models. Subclasses call PopulateBase once
 * their model data is ready; it pushes common values into those children and marks the item
 * loaded. Title, ArticleIdText, Image and ShowTestedBadge raise change notifications through Set.
 * NavigateTo awaits the overridable DoNavigationAsync, which does nothing by default.
 */
using System.Threading.Tasks;
using Brasavia.Mobile.App.Business.Common.Service.Document;
using Brasavia.Mobile.App.Business.Common.Service.Product;
using Brasavia.Mobile.App.Common;
using Brasavia.Mobile.App.Common.Commands;
using Brasavia.Mobile.App.Features.Product.Item.Controls;

namespace Brasavia.Mobile.App.Features.Product.Item
{
    public abstract class ItemBaseViewModel : ListItemMinimalBaseViewModel, IItemBaseViewModel
    {
        #region Private
        private string _title;
        private string _articleIdText;
        private string _image;
        private bool _showTestedBadge;
        #endregion

        protected ItemBaseViewModel(bool showLocation, bool showStockIndicator, bool showEnergyBadges)
        {
            StockAndStore = new ProductStockAndStoreViewModel(showLocation, showStockIndicator);
            EnergyDeclaration = new EnergyDeclarationViewModel();
            Prices = new PriceControlViewModel();
            // The showEnergyBadges flag decides whether energy badges are included or excluded.
            Badges = new BadgesViewModel(showEnergyBadges ? EnergyBadgeOption.Include : EnergyBadgeOption.Exclude, 40);
        }

        public ProductStockAndStoreViewModel StockAndStore { get; }

        public PriceControlViewModel Prices { get; }

        public BadgesViewModel Badges { get; }

        public EnergyDeclarationViewModel EnergyDeclaration { get; }

        // Properties
        public string Title
        {
            get => _title;
            set => Set(ref _title, value);
        }

        public string ArticleIdText
        {
            get => _articleIdText;
            set => Set(ref _articleIdText, value);
        }

        public string Image
        {
            get => _image;
            set => Set(ref _image, value);
        }

        public bool ShowTestedBadge
        {
            get => _showTestedBadge;
            set => Set(ref _showTestedBadge, value);
        }

        #region Command
        private TapCommand _navigateTo;
        /// <summary>
        /// The command is created once on first access. It calls the virtual DoNavigationAsync, so
        /// subclass overrides take effect.
        /// </summary>
        public TapCommand NavigateTo => _navigateTo ?? (_navigateTo = new TapCommand(async () => await DoNavigationAsync().ConfigureAwait(false)));
        #endregion  

        #region Protected
        protected void PopulateBase(
            bool showFromText,
            bool showPreviousPriceText,
            string id,
            IItemBaseModel model,
            DocumentModel energyDeclarationDocument,
            bool showPreviousPrice = true)
        {
            // Stock is preset with the id only, passing null and false for the other arguments.
            StockAndStore.Preset(id, null, false, false);
            // All price fields come from the model. showPreviousPrice defaults to true.
            Prices.Preset(showFromText, showPreviousPriceText, model.Price, model.PreviousPrice, model.IsPriceReduced, model.Discounts, showPreviousPrice);
            Badges.Preset(model.Badges);
            // The energy declaration receives the same badge list and an optional document, which
            // may be null.
            EnergyDeclaration.Preset(model.Badges, energyDeclarationDocument);
            Image = model.MainImageUrl;
            ShowTestedBadge = model.IsTested;
            // IsLoaded is set last, after every child view model has been filled.
            IsLoaded = true;
        }

        /// <summary>
        /// The default does nothing. Subclasses override it to navigate.
        /// </summary>
        protected virtual Task DoNavigationAsync()
        {
            return Task.CompletedTask;
        }
        #endregion
    }
}
