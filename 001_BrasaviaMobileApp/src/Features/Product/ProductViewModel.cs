/*
 * Builds the product page's view model, splitting a product's articles into visible list rows and
 * accessories that can be shown or hidden, and filling the technical, recommended and related
 * sections. DoRefreshAsync sorts the model's articles and accessories, then calls RefreshData,
 * which builds the rows off the UI thread. RefreshData then swaps the rows into Articles and
 * HiddenArticles on the UI thread and loads stock for them. Expand and Collapse move the
 * HiddenArticles rows into and out of Articles while keeping the IsLastItem flag on the final row.
 * Store changes reload the two product-list controls and, after a short delay, refresh the
 * empty-stock notices.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Brasavia.Mobile.App.Business.Common.Service.Document;
using Brasavia.Mobile.App.Business.Common.Service.Image;
using Brasavia.Mobile.App.Business.Common.Service.Product;
using Brasavia.Mobile.App.Business.Common.Service.WishList;
using Brasavia.Mobile.App.Common;
using Brasavia.Mobile.App.Common.Commands;
using Brasavia.Mobile.App.Common.Controls.Stock;
using Brasavia.Mobile.App.Common.Service.Localization;
using Brasavia.Mobile.App.Features.Product.Item;
using Brasavia.Mobile.App.Features.Product.Sections;
using Brasavia.Mobile.App.Business.Common.Service.Cart;
using Brasavia.Mobile.App.Business.Common.Service.Customer;
using Brasavia.Mobile.App.Business.Common.Service.Stock;
using Brasavia.Mobile.App.Business.Common.Service.Store;

namespace Brasavia.Mobile.App.Features.Product
{
    public class ProductViewModel : ProductViewModelBase<ProductModel>
    {
        /// <summary>
        /// Number of accessories listed at first. With 8 accessories, 5 go into Articles under a
        /// header and the other 3 go into HiddenArticles.
        /// </summary>
        private const int AccessoriesToShowFromStart = 5;
        public TechnicalInformationProductSectionViewModel TechnicalInformationSection { get; }
        public LinksToCategoryViewModel RecommendedArLinksToCategory { get; }
        public ObservableRangeCollection<FakeGroupedListItem> Articles { get; set; }
        public ObservableRangeCollection<FakeGroupedListItem> HiddenArticles { get; set; }
        public RecommendedProductsControlViewModel RecommendedArticles { get; }
        public RelatedProductsControlViewModel RelatedProducts { get; }

        /// <summary>
        /// Set to true by RefreshData once HiddenArticles holds at least one accessory.
        /// </summary>
        private bool _hasHiddenItems;
        public bool HasHiddenItems
        {
            get => _hasHiddenItems;
            set => Set(ref _hasHiddenItems, value);
        }

        public ProductViewModel(
            IProductService productService,
            IProductImageService productImageService,
            IDocumentService documentService,
            IWishListService wishListService,
            ICartService cartService,
            IStockService stockService,
            ICustomerService customerService, 
            IStoreService storeService) : base(productService, productImageService, documentService, wishListService, cartService, stockService, customerService, storeService)
        {
            TechnicalInformationSection = new TechnicalInformationProductSectionViewModel();
            RecommendedArLinksToCategory = new LinksToCategoryViewModel();
            Articles = new ObservableRangeCollection<FakeGroupedListItem>();
            HiddenArticles = new ObservableRangeCollection<FakeGroupedListItem>();
            RecommendedArticles = new RecommendedProductsControlViewModel(stockService);
            RelatedProducts = new RelatedProductsControlViewModel(stockService);
        }

        private TapCommand _collapse;
        public TapCommand Collapse => _collapse ??= new TapCommand(() => {
            // Does nothing unless every hidden row is currently in Articles, so Collapse before
            // any Expand leaves the list unchanged.
            if (!HiddenArticles.All(x => Articles.Contains(x))) return;

            Dispatcher.RunOnUiThread(() =>
            {
                // Removing the hidden rows makes the last visible accessory the tail again, so it
                // gets the end-of-list flag back.
                Articles.RemoveRange(HiddenArticles);
                Articles.Last().Article.IsLastItem = true;
                Articles.Last().Article.RefreshUI();
            });
        });

        private TapCommand _expand;
        public TapCommand Expand => _expand ??= new TapCommand(() =>
        {
            Dispatcher.RunOnUiThread(() =>
            {
                // The current tail is captured before appending, because after AddRange it is no
                // longer Last() and its IsLastItem flag must be cleared.
                var lastItem = Articles.Last();
                Articles.AddRange(HiddenArticles);
                        
                Articles.Last(x => x == lastItem).Article.IsLastItem = false;
                Articles.Last(x => x == lastItem).Article.RefreshUI();

                Articles.Last().Article.IsLastItem = true;
                Articles.Last().Article.RefreshUI();
            });
        });

        protected override Task DoRefreshAsync(ProductModelWithArticles model, int storeId, IEnumerable<DocumentModel> documents, CancellationToken cancellationToken)
        {
            // An inactive page ignores the refresh entirely, and the child sections keep their
            // previous data.
            if (!IsActive)
            {
                return Task.CompletedTask;
            }

            TechnicalInformationSection.RefreshData(model.Properties, cancellationToken);
            RecommendedArLinksToCategory.RefreshData(model, cancellationToken);

            // Non-accessory articles are listed only when IsSingleArticle is false. A
            // single-article product yields an empty list, so only its accessories are listed.
            var articles = model?.IsSingleArticle == false ? model.Articles?.Where(x => !x.IsAccessory).ToList() ?? new List<ArticleModel>() : new List<ArticleModel>();
            var accessories = model?.Articles?.Where(x => x.IsAccessory).ToList() ?? new List<ArticleModel>();
            RefreshData(storeId, articles, accessories, documents, cancellationToken);
            RecommendedArLinksToCategory.Preset(articles.Any());

            // Tracks whether anything above a section already has content. Recommended articles
            // receive whether accessories exist, and related products receive whether accessories
            // or recommended articles exist.
            var responseHasContent = accessories.Any();

            var recommendedArticles = model?.RecommendedArticles?.ToList() ?? new List<ArticleModel>();
            if (recommendedArticles.Any())
            {
                RecommendedArticles.Preset(true, responseHasContent);
                responseHasContent = true;
            }

            var relatedProducts = model?.RelatedProducts?.ToList() ?? new List<ProductModel>();
            if (relatedProducts.Any())
            {
                RelatedProducts.Preset(true, responseHasContent);
            }

            // All Preset calls run before any RefreshData call, so both sections know their
            // visibility before their data starts loading.
            if (recommendedArticles.Any())
            {
                RecommendedArticles.RefreshData(recommendedArticles, storeId, cancellationToken);
            }

            if (relatedProducts.Any())
            {
                RelatedProducts.RefreshData(relatedProducts, storeId, cancellationToken);
            }

            return Task.CompletedTask;
        }

        public void RefreshData(int storeId, List<ArticleModel> articles, List<ArticleModel> accessories, IEnumerable<DocumentModel> documents, CancellationToken cancellationToken)
        {
            var items = new List<FakeGroupedListItem>();
            var hiddenItems = new List<FakeGroupedListItem>();

            // Looks up the energy declaration for each article from the documents passed in, so
            // every row is built with its own declaration.
            DocumentModel GetEnergyDeclaration(ArticleModel article) =>
                EnergyDeclarationForArticle(documents, article.ArticleId);

            if (articles != null && articles.Any())
            {
                var articleItems = articles.Select(x => new ArticleItemViewModel(x, storeId, true, true, true, GetEnergyDeclaration(x)));
                // Plain articles are grouped without forcing headers, so a header appears only
                // when they fall into more than one Grouping value.
                items.AddRange(CreateGroupedList(articleItems, false));
            }

            if (accessories != null && accessories.Any())
            {
                var accessoriesGroupingTitle = AppResources.ProductView_Accessories;

                var accessoryItems = accessories
                    .Select(x => new ArticleItemViewModel(x, storeId, true, true, true, GetEnergyDeclaration(x)) { Grouping = accessoriesGroupingTitle });

                var itemsToShowAtStart = accessoryItems.Take(AccessoriesToShowFromStart);
                if (itemsToShowAtStart != null && itemsToShowAtStart.Any())
                {
                    // Forcing grouping gives the visible accessories an accessories header even
                    // though they form a single group.
                    items.AddRange(CreateGroupedList(itemsToShowAtStart, true));
                }

                var itemsToHide = accessoryItems.Skip(AccessoriesToShowFromStart);
                if (itemsToHide != null && itemsToHide.Any())
                {
                    hiddenItems.AddRange(CreateArticleList(itemsToHide));
                }
            }

            // The row lists are built on the calling thread, and only the collection updates run
            // on the UI thread. When a list is empty, the matching collection keeps its previous
            // contents.
            Dispatcher.RunOnUiThread(async () =>
            {
                var initializeActions = false;
                if (items.Any())
                {
                    Articles.ClearAndAdd(items);
                    initializeActions = true;
                }
                
                if (hiddenItems.Any())
                {
                    HiddenArticles.ClearAndAdd(hiddenItems);
                    // After the rows are in place, the final hidden row is marked as the list end,
                    // so it carries the flag when Expand appends it after the visible rows.
                    HiddenArticles.Last().Article.IsLastItem = true;
                    HiddenArticles.Last().Article.RefreshUI();
                    HasHiddenItems = true;
                    initializeActions = true;
                }

                // Stock is loaded only when at least one collection was filled.
                if (!initializeActions) return;

                await UpdateStockForArticlesAsync(storeId, cancellationToken).ConfigureAwait(false);
                // ConfigureAwait(false) may resume off the UI thread, so the empty-stock notices
                // are refreshed through the dispatcher again. Rows without a stock indicator count
                // as having no error.
                Dispatcher.RunOnUiThread(() =>
                {
                    foreach (var article in Articles)
                    {
                        article?.Article?.NotifyEmptyStock?.Refresh(article?.Article?.StockAndStore?.StockIndicator?.ShowError ?? false);
                    }

                    foreach (var hiddenArticle in HiddenArticles)
                    {
                        hiddenArticle?.Article?.NotifyEmptyStock?.Refresh(hiddenArticle?.Article?.StockAndStore?.StockIndicator?.ShowError ?? false);
                    }
                });
            });
        }

        /// <summary>
        /// Groups rows by their Grouping value and writes a header row before each group that has a
        /// non-blank title. For example, rows grouped "A", "A", "B" become header A, two rows,
        /// header B, one row. Rows that all have a null Grouping become a single group with no
        /// header.
        /// </summary>
        private IEnumerable<FakeGroupedListItem> CreateGroupedList(IEnumerable<ArticleItemViewModel> items, bool forceUseGrouping)
        {
            var groupedResults = items.GroupBy(x => x.Grouping);
            var useGrouping = groupedResults.Count() > 1;

            var list = new List<FakeGroupedListItem>();

            foreach (var group in groupedResults)
            {
                var title = string.Empty;
                if (useGrouping || forceUseGrouping)
                {
                    title = group.First().Grouping ?? string.Empty;
                }

                if (!string.IsNullOrWhiteSpace(title))
                {
                    list.Add(new FakeGroupedListItem { Header = title });
                }

                list.AddRange(CreateArticleList(group));
            }

            return list;
        }

        private IEnumerable<FakeGroupedListItem> CreateArticleList(IEnumerable<ArticleItemViewModel> items)
        {
            // The projection is lazy, and First and Last each enumerate it to set the first and
            // last flags on the ArticleItemViewModel instances that the source yields.
            var result = items.Select(x => new FakeGroupedListItem { Article = x });

            result.First().Article.IsFirstItem = true;
            result.Last().Article.IsLastItem = true;

            return result;
        }
        protected override Task OnStoreChanged(int storeId, CancellationToken cancellationToken)
        {
            // Runs as a background task that is not awaited: it waits 500 ms and then refreshes
            // the empty-stock notices on the UI thread. Cancelling the token stops it from
            // starting, or stops the continuation from running.
            _ = Task.Run(async () =>
            {
                await Task.Delay(500).ContinueWith(t => Dispatcher.RunOnUiThread(() =>
                {
                    foreach (var article in Articles)
                    {
                        article?.Article?.NotifyEmptyStock?.Refresh(article?.Article?.StockAndStore?.StockIndicator?.ShowError ?? false);
                    }

                    foreach (var hiddenArticle in HiddenArticles)
                    {
                        hiddenArticle?.Article?.NotifyEmptyStock?.Refresh(hiddenArticle?.Article?.StockAndStore?.StockIndicator?.ShowError ?? false);
                    }
                }), cancellationToken).ConfigureAwait(false);
            }, cancellationToken);
            
            // The returned task completes when both product-list controls have handled the store
            // change. It does not wait for the delayed notice refresh above.
            return Task.WhenAll(RecommendedArticles.StoreChanged(storeId, cancellationToken), RelatedProducts.StoreChanged(storeId, cancellationToken));
        }

        protected override Task UpdateStockForArticlesAsync(int storeId, CancellationToken cancellationToken)
        {
            // Rows that have no Article, such as header rows, are skipped. Visible and hidden
            // accessories are updated at the same time, so collapsed rows also have current stock
            // when expanded.
            var articles = Articles?.Where(x => x?.Article != null).Select(x => x.Article);
            var hiddenArticles = HiddenArticles?.Where(x => x?.Article != null).Select(x => x.Article);
            return Task.WhenAll(
                UpdateStockHelper.UpdateStockAndShelfForArticlesAsync(storeId, articles, StockService, cancellationToken, true), 
                UpdateStockHelper.UpdateStockAndShelfForArticlesAsync(storeId, hiddenArticles, StockService, cancellationToken, true));
        }
    }
}
