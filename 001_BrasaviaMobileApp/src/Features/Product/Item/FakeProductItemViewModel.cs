/*
 * Shows either an article or a product as a product-style list item, for example in recommendation
 * lists. The article constructor keeps the ArticleModel and fills the item through
 * PopulateArticle. The product constructor hands everything to ProductItemViewModel and leaves
 * ArticleModel null. On tap, DoNavigationAsync uses that null to choose between the base product
 * navigation and navigating by the article's ProductId. It tracks a different analytics ItemId in
 * each case.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Brasavia.Mobile.App.Business.Common.Service.Product;
using Brasavia.Mobile.App.Business.Common.Service.Stock;
using Brasavia.Mobile.App.Common.Controls.Navigation;
using Brasavia.Mobile.App.Common.Service.Localization;
using Brasavia.Mobile.App.Common.Service.Logging;

namespace Brasavia.Mobile.App.Features.Product.Item
{
    /// <summary>
    /// For displaying article as product - i.e in recommended products
    /// </summary>
    public class FakeProductItemViewModel : ProductItemViewModel
    {
        public ArticleModel ArticleModel { get; }

        public FakeProductItemViewModel(ArticleModel model, int storeId, bool showLocation, bool showStockIndicator)
            : base(showLocation, showStockIndicator, false)
        {
            ArticleModel = model;
            PopulateArticle(model, storeId);
        }

        public FakeProductItemViewModel(ProductModel model, int storeId, bool showLocation, bool showStockIndicator)
            : base(model, storeId, showLocation, showStockIndicator)
        {
        }


        #region Protected
        protected override async Task DoNavigationAsync()
        {
            // A null ArticleModel or an empty ArticleId takes the product path.
            if (string.IsNullOrEmpty(ArticleModel?.ArticleId))
            {
                // a product
                await base.DoNavigationAsync().ConfigureAwait(false);
                // This analytics event is sent only after the base navigation has finished.
                ViewModelLocator.Analytics.TrackEvent(new AnalyticsEvent(AnalyticsEventName.SelectContent)
                {
                    { AnalyticsParameter.ItemId, "related_product" },
                    { AnalyticsParameter.ContentType, "product" },
                });

                return;
            }

            // an article
            ViewModelLocator.Analytics.TrackEvent(new AnalyticsEvent(AnalyticsEventName.SelectContent)
            {
                { AnalyticsParameter.ItemId, "recommended_product" },
                { AnalyticsParameter.ContentType, "product" },
            });

            // Navigates by the article's ProductId alone, passing no product model and false, on
            // the UI thread.
            Dispatcher.RunOnUiThread(async () => await NavigationHelper.NavigateToProductPageAsync(null, false, ArticleModel.ProductId).ConfigureAwait(false));
        }
        #endregion

        #region Private
        private void PopulateArticle(ArticleModel model, int storeId)
        {
            // A null model throws ArgumentException. Only the ArticleModel constructor reaches
            // this method.
            model = model ?? throw new ArgumentException("no product model");
            Title = model.Name;
            IsSingleArticle = true;
            WebsiteUrl = model.WebsiteUrl;
            ArticleIdText = AppResources.ProductItemViewCell_Art + " " + model.ArticleIdFormatted;

            if (model.AllStoresStockInfo != null)
            {
                StockAndStore.UpdateStockAndLocation(model.AllStoresStockInfo.Cast<IStockModel>().ToList(), storeId);
            }

            // No energy declaration document is passed for articles shown this way. PopulateBase
            // marks the item as loaded.
            PopulateBase(false, false, model.ArticleId, model, null);
        }
        #endregion
    }
}
