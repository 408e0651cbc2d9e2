/*
 * Holds the header state of a product view: title, a single-article flag, an article-id line, and
 * child badge and price view models. Preset copies a product model into these and then marks the
 * section loaded.
 */
using Brasavia.Mobile.App.Business.Common.Service.Product;
using Brasavia.Mobile.App.Common;
using Brasavia.Mobile.App.Common.Service.Localization;
using Brasavia.Mobile.App.Features.Product.Item.Controls;

namespace Brasavia.Mobile.App.Features.Product.Sections
{
    public class ProductInfoHeaderSectionViewModel : MinimalBaseViewModel
    {
        private bool _isSingleArticle;
        private string _title;
        private string _articleIdText;
        public bool IsSingleArticle
        {
            get => _isSingleArticle;
            set => Set(ref _isSingleArticle, value);
        }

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

        public ProductInfoHeaderSectionViewModel() : base()
        {
            Badges = new BadgesViewModel(EnergyBadgeOption.Exclude, 40);
            Prices = new PriceControlViewModel();
        }

        public BadgesViewModel Badges { get; }
        public PriceControlViewModel Prices { get; }

        public void Preset(IProductModel model)
        {
            Title = model?.Title;
            // A null model counts as a single article and leaves Title null; the children stay
            // unset, but IsLoaded still becomes true.
            IsSingleArticle = model?.IsSingleArticle ?? true;

            if (model != null)
            {
                // IsSingleArticle must already be set here, since both it and its negation are
                // passed as flags.
                Prices.Preset(!IsSingleArticle, true, model.Price, model.PreviousPrice, model.IsPriceReduced, model.Discounts, IsSingleArticle);

                Badges.Preset(model.Badges);

                if (IsSingleArticle)
                {
                    var id = model.FirstArticleChildFormatted;
                    // The text is the localized article label, one space, then the formatted id of
                    // the first child article.
                    ArticleIdText = AppResources.ProductItemViewCell_Art + " " + id;
                }
                else
                {
                    // Products with several articles get a fixed localized label instead of an id.
                    ArticleIdText = AppResources.ProductItemViewCell_SeveralArticles;
                }
            }

            IsLoaded = true;
        }
    }
}
