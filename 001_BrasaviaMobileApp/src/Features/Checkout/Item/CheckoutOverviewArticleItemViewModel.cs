using System;
using Brasavia.Mobile.App.Business.Common.Service.Product;
using Brasavia.Mobile.App.Common.Service.Localization;
using Brasavia.Mobile.App.Features.Product.Item;

namespace Brasavia.Mobile.App.Features.Checkout.Item {
    /// <summary>
    /// One checkout overview line for a single article and its ordered quantity; the base is built
    /// without location, stock indicator or energy badges, so the item is display-only.
    /// </summary>
    public class CheckoutOverviewArticleItemViewModel : ItemBaseViewModel {
        private ArticleModel _model;
        private string       _xLargeImage;
        private string       _articleId;
        private int          _quantity;

        public CheckoutOverviewArticleItemViewModel(ArticleModel model, int quantity) : base(false, false, false) =>
            Populate(model, quantity);

        public string XLargeImage {
            get => _xLargeImage;
            set => Set(ref _xLargeImage, value);
        }

        public string ArticleId {
            get => _articleId;
            set => Set(ref _articleId, value);
        }

        public int Quantity {
            get => _quantity;
            set => Set(ref _quantity, value);
        }

        private void Populate(ArticleModel model, int quantity) {
            // A null model throws ArgumentException before any property is set, so the item is
            // never half-filled.
            if(model == null) {
                throw new ArgumentException("no article model");
            }

            _model          = model;
            XLargeImage     = model.MainImageXLargeUrl;
            Title           = model.Name;
            ArticleId       = model.ArticleId;
            ArticleIdText   = AppResources.ProductItemViewCell_Art + " " + model.ArticleIdFormatted;
            Quantity        = quantity;

            // Runs after the local properties are set; no energy declaration is shown here.
            PopulateBase(false, false, model.ArticleId, model, null);
        }
    }
}
