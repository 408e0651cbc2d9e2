/*
 * Drives a product search page. The constructor wires the filter panel's tap events. The page
 * subscribes to the view model's debounced category-search event when its binding context is set,
 * and unsubscribes when it disappears. UpdateFilter, FilterByCategory and OnImageRecognition push
 * a filter key into the product list's search filter, then ask the view model to rerun or refine
 * the search. ClearFilter resets that filter and either shows the trending list or reloads the
 * products. PageName, "global" by default, picks between a full search and a refine, and decides
 * which of the two lists is visible.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Brasavia.Mobile.App.Features.Product.Filter;
using System.Collections.Generic;
using Brasavia.Mobile.App.Common;
using Brasavia.Mobile.App.Features.Category;
using Brasavia.Mobile.App.Entities;
using Brasavia.Mobile.App.Helpers;
using Brasavia.Mobile.App.Features.ShoppingCart;
using Brasavia.Mobile.App.Features.StoreLocator.Item;
using Brasavia.Mobile.App.Features.Product.Item;
using Xamarin.CommunityToolkit.UI.Views.Options;
using Brasavia.Mobile.App.Features.GlobalSearch;
using Xamarin.CommunityToolkit.UI.Views;
using Brasavia.Mobile.App.Features.Home;

namespace Brasavia.Mobile.App.Features.Search
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SearchProductsView : BaseContentPage<SearchProductsViewModel>
    {
        public SearchProductsView() : base()
        {
            InitializeComponent();
            // Attached once at construction: the filter view's taps open the filter page or clear
            // the current filter.
            FilterView.FilterTapped += OnFilterTapped;
            FilterView.ClearTapped += OnClearTapped;
            // The view model is not yet available here, so the event subscription waits until
            // BindingContext is set.
            BindingContextChanged += OnBindingContextChanged;
        }

        private static DataTemplate CreateProductItemTemplate()
        {
            return new DataTemplate(() =>
            {
                var image = new Image();
                image.SetBinding(Image.SourceProperty, nameof(ProductItemViewModel.Image));

                var titleLabel = new Label();
                titleLabel.SetBinding(Label.TextProperty, nameof(ProductItemViewModel.Title));

                var articleIdLabel = new Label();
                articleIdLabel.SetBinding(Label.TextProperty, nameof(ProductItemViewModel.ArticleIdText));

                return new ViewCell
                {
                    View = new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal,
                        Children =
                        {
                            image,
                            new StackLayout
                            {
                                Children = { titleLabel, articleIdLabel }
                            }
                        }
                    }
                };
            });
        }

        private void OnBindingContextChanged(object sender, System.EventArgs e)
        {
            // The cast needs a SearchProductsViewModel context; any other type throws
            // InvalidCastException, and a null context fails on the next line.
            var vm = (SearchProductsViewModel)BindingContext;
            vm.DebouncedSearchCategoryEvent += OnSearchCategory;
            ShoppingCartContainer.Bind(vm.ShoppingCartBinder);
        }

        protected override void OnDisappearing()
        {
            var vm = (SearchProductsViewModel)BindingContext;
            // Undoes the subscription made in OnBindingContextChanged, so the view model stops
            // calling OnSearchCategory on a page that is no longer shown.
            vm.DebouncedSearchCategoryEvent -= OnSearchCategory;
            base.OnDisappearing();
        }

        private void OnClearTapped(object sender, System.EventArgs e)
        {
            ClearFilter();
        }

        public void ClearFilter()
        {
            // Setting the content to null drops the active filter key before the filter view is
            // reset and collapsed.
            ProductListView.SearchFilter.SetContent(null);
            FilterView.Update(false);
            FilterView.Collapse();
            // With no search text there is nothing to reload, so the trending list replaces the
            // emptied product list; otherwise the list is emptied and reloaded from its first
            // page.
            if (string.IsNullOrEmpty(ProductListView.Text))
            {
                ProductListView.ItemsSource = null;
                TrendingListView.IsVisible = true;
                ProductListView.IsVisible = false;
            }
            else
            {
                ProductListView.ItemsSource = null;
                LoadProductList(false);
            }
            // Runs in both branches, so the product list always returns to the top after a clear.
            ProductListView.UpScrollToTop();

        }

        private void OnFilterTapped(object sender, System.EventArgs e)
        {
            // The current filter key is parsed into criteria so the filter page opens with the
            // selections already applied.
            var criteria = FilterTree.ParseCriteriaBag(ProductListView.SearchFilter.FilterKey);
            ViewModel.NavigateToFilter(criteria);
        }

        private void OnSearchCategory(EventArgs eventArgs)
        {
            string text = ProductListView.Text;
            // Default filter: one option under CategoryList.PATH whose only term is the typed
            // text.
            List<string> selectedOptionTerms = new List<string>() { text };
            List<SelectedOption> selectedCategories = new List<SelectedOption>() { new SelectedOption(CategoryList.PATH, selectedOptionTerms) };
            SelectedOptionList selectedOptionList = new SelectedOptionList();
            selectedOptionList.AddRange(selectedCategories);
            string productQueryFilter = selectedOptionList.SelectedOptionStr();
            // For a global-search event the default filter is replaced by two options: the query
            // under the view model's category path, and a fixed value under CategoryList.PATH.
            if (eventArgs.EventData is GlobalSearchView.GlobalSearchViewEventData globalSearchViewEventData)
            {
                string query = globalSearchViewEventData.Query;
                selectedCategories = new List<SelectedOption>() { new SelectedOption(ViewModel.CategoryList.Path, query), new SelectedOption(CategoryList.PATH, "id.36003") };
                selectedOptionList = new SelectedOptionList();
                selectedOptionList.AddRange(selectedCategories);
                productQueryFilter = selectedOptionList.SelectedOptionStr();
            }
            ViewModel.ViewModelData = this.ParseViewModelData(PageName, out CombinedModel viewModelDataParents);
            // Looks up target data and its parents for the parsed data. If ViewModelData is null,
            // the home search service's data is used instead; its repacked parent list is cast to
            // CombinedModel, so any other parent type throws.
            var targetViewModelData = SearchResultsViewModel.ModelParentMap.GetValueOrDefault(ViewModelData, out List<CombinedModel> targetParents);
            if (ViewModelData == null)
            {
                targetViewModelData = (CombinedModel)HomeView.ExampleQuerySource.SearchService.ViewModelData;
                if (targetViewModelData != null)
                {
                    HomeViewModel.RepackViewModel(targetViewModelData, out List<IHasDescription> targetParentList);
                    targetParents = targetParentList.ConvertAll(p => (CombinedModel)p);
                }
            }
            // With no target found, the parents value produced by ParseViewModelData is kept
            // unchanged.
            if (targetViewModelData != null)
            {
                viewModelDataParents = new CombinedModel(PageName, targetParents, targetViewModelData.ViewModelData);
            }
            SearchService.RecentQuery query1 = new SearchService.RecentQuery()
            {
                SearchText = productQueryFilter,
                PageName = PageName,
                SelectedOptionList = selectedOptionList,
                SearchedText = text,
                Image = null,
                ViewModelData = viewModelDataParents,
                UseSearchManipulation = ImageRecognitionManager.NEW_SEARCH_STATE_QUERY
            };
            // The pending debounced query is cleared before the new search starts. The returned
            // task is discarded, not awaited, so the tab switch below can happen before the search
            // completes.
            ViewModel.DebouncedQuery = null;
            _ = ViewModel.ProcessNewSearchCategory(query1);
            ResultsTabs.SelectedIndex = 0;
        }

        public string PageName { get; set; } = "global";

        public void LoadProductList(ProductList productList)
        {
            ProductListView.LoadProductList(productList);
            // Equals is case-sensitive, so only "global" exactly shows the trending list and hides
            // the product list; any other name, such as "Global", shows the products.
            var global = PageName.Equals("global");
            TrendingListView.IsVisible = global;
            ProductListView.IsVisible = !global;
        }

        public void LoadProductList(bool update)
        {
            // Passes the update flag through and always loads the first page.
            ProductListView.LoadProductList(update, ProductListPage.FirstPage);
        }

        public void UpdateFilter(bool filterSetting, bool adjustSetting = false)
        {
            FilterView.Update(filterSetting, adjustSetting);
            // With no actuators, a search runs only when there is a query and a view model. A
            // global page returns to the first tab and runs a full search; other pages refine.
            // With actuators, a present view model always refines.
            if (FilterView.SearchService.Actuators.IsEmpty())
            {
                if (!string.IsNullOrEmpty(FilterView.SearchService.Query) && ViewModel != null)
                {
                    if (PageName.Equals("global"))
                    {
                        ResultsTabs.SelectedIndex = 0;
                        ViewModel.TriggerSearch();
                    }
                    else
                    {
                        ViewModel.TriggerRefineSearch();
                    }
                }
            }
            else
            {
                if (ViewModel != null)
                {
                    ViewModel.TriggerRefineSearch();
                }
            }
        }

        public void FilterByCategory(string value)
        {
            // The category value becomes the filter content and the filter view is shown before
            // the refine runs.
            ProductListView.SearchFilter.SetContent(value);
            FilterView.Show();
            ViewModel.TriggerRefineSearch();
        }

        public void OnImageRecognition(EventArgs eventArgs)
        {
            if (ViewModel != null)
            {
                // The cast needs EventData to be a SearchText; any other type throws
                // InvalidCastException.
                SearchText st = (SearchText)eventArgs.EventData;
                ViewModel.SearchService.FilterKey = st.FilterKey;
                // The key always reaches the search service, but the product list's filter changes
                // only when a product list is already loaded.
                if (ViewModel.SearchService.ProductList != null)
                {
                    ProductListView.SearchFilter.SetContent(st.FilterKey);
                }
                ViewModel.TriggerRefineSearch();
            }
        }
    }
}
