/*
 * Browses product categories as an expandable list and leads to product lists or the global scan
 * and search pages. RefreshAsync loads the main categories from the category service into Items.
 * Choosing a level-1 item stores it in SelectedMainCategory and replaces Items with its
 * subcategories. Choosing an item at any other level navigates to that category's product list,
 * and GoBackToMainCategoriesCommand clears the selection and reloads the top list. Flurl HTTP
 * failures show a message, while other exceptions are logged and rethrown.
 */
namespace Brasavia.Mobile.App.Features.Find
{
    using Brasavia.Mobile.App.Business.Common.Service.Category;
    using Brasavia.Mobile.App.Common;
    using Brasavia.Mobile.App.Common.Commands;
    using Brasavia.Mobile.App.Common.Controls.ExpandableList;
    using Brasavia.Mobile.App.Common.Controls.Navigation;
    using Brasavia.Mobile.App.Common.Service.Localization;
    using Brasavia.Mobile.App.Common.Service.Logging;
    using Brasavia.Mobile.App.Features.Find.Controls;
    using Flurl.Http;
    using GalaSoft.MvvmLight;

    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;

    /// <summary>
    /// The overrides below supply the base list's data: RefreshAsync fills the top list and
    /// GetChildrenAsync loads the subcategories of one item.
    /// </summary>
    public class FindViewModel : ExpandableListViewModel<CategoryListItemViewModel>
    {
        #region Fields
        private readonly ICategoryService _categoryService;
        /// <summary>
        /// Null while the top-level list is shown; it is set only when a level-1 item is chosen.
        /// </summary>
        private CategoryListItemViewModel _selectedMainCategory;
        private TapCommand _goBackToMainCategoriesCommand;
        private TapCommand _scan;
        private TapCommand _search;
        #endregion Fields

        public CategoryListItemViewModel SelectedMainCategory
        {
            get => _selectedMainCategory;
            set
            {
                Set(ref _selectedMainCategory, value);
                // ShowSearchOnCarPartButton is computed from this property, so bindings to it need
                // their own change notice.
                RaisePropertyChanged(() => ShowSearchOnCarPartButton);
            }
        }

        /// <summary>
        /// True on the top-level list, when nothing is selected, or when the open main category has
        /// this one specific id.
        /// </summary>
        public bool ShowSearchOnCarPartButton => SelectedMainCategory is null || SelectedMainCategory.Id == "1000015081";

        public TapCommand GoBackToMainCategoriesCommand
            => _goBackToMainCategoriesCommand ?? (_goBackToMainCategoriesCommand = new TapCommand(async () =>
            {
                // The selection is cleared before reloading, so the button visibility updates and
                // the top list replaces the shown subcategories.
                SelectedMainCategory = null;
                await RefreshAsync(null);
            }));

        public TapCommand Scan =>
            _scan ?? (_scan = new TapCommand(async () =>
            {
                // The event is tracked only after navigation completes; if navigation throws,
                // nothing is tracked.
                await NavigationHelper.NavigateToAsync(NavigationHelper.GlobalScanUrl).ConfigureAwait(false);
                Analytics.TrackEvent(new AnalyticsEvent(AnalyticsEventName.SelectContent)
                {
                    { AnalyticsParameter.ItemId, "scan" },
                    { AnalyticsParameter.ContentType, "find" }
                });
            }));

        public TapCommand Search =>
            _search ?? (_search = new TapCommand(async () =>
            {
                await NavigationHelper.NavigateToAsync(NavigationHelper.GlobalSearchUrl).ConfigureAwait(false);
                Analytics.TrackEvent(new AnalyticsEvent(AnalyticsEventName.SelectContent)
                {
                    { AnalyticsParameter.ItemId, "search" },
                    { AnalyticsParameter.ContentType, "find" }
                });
            }));

        public FindViewModel(ICategoryService categoryService)
        {
            _categoryService = categoryService;
        }

        #region Language
        public string Search_Placeholder => AppResources.Search_Placeholder;
        public string SearchOnCarPartButtonText => AppResources.SearchProductsView_FindSparePartsForMyCar;
        #endregion Language

        protected override void WhenEnter()
        {
            // The list is fetched only while it is not yet loaded, so returning to the page keeps
            // the current list.
            if (!IsLoaded)
            {
                Refresh.Execute(null);
            }
        }

        protected override void LanguageChanged()
        {
            // Labels are re-read from AppResources, so raising these updates bound text to the new
            // language.
            RaisePropertyChanged(() => Search_Placeholder);
            RaisePropertyChanged(() => SearchOnCarPartButtonText);
            base.LanguageChanged();
        }

        protected override void WhenLeave()
        {
        }

        protected override async Task RefreshAsync(object parameter)
        {
            IEnumerable<CategoryModel> categories;

            try
            {
                // Because of ConfigureAwait(false), the rest may run off the UI thread, which is
                // why Items is only changed through the dispatcher.
                categories = await _categoryService.GetMainCategoriesAsync(Settings.SelectedLanguageCode, Settings.SelectedMarket).ConfigureAwait(false);
                List<CategoryListItemViewModel> viewModels = categories.Select(category =>
                  new CategoryListItemViewModel(new CategoryShortModel()
                  {
                      Id = category.Id,
                      Name = category.Name
                  }, isExpandable: true, expandOnSelect: true)).ToList();

                // An empty result clears the list instead of leaving the previous categories
                // shown.
                if (!viewModels.Any())
                {
                    Dispatcher.RunOnUiThread(() => Items.Clear());
                    return;
                }

                Dispatcher.RunOnUiThread(() => Items.ClearAndAdd(viewModels));
            }
            catch (FlurlHttpException)
            {
                // Items keeps its previous contents when the request fails.
                ShowWebServiceExceptionMessage();
            }
            catch (Exception ex)
            {
                Logger.TrackError(ex);
                throw;
            }
        }

        protected override async Task<List<CategoryListItemViewModel>> GetChildrenAsync(CategoryListItemViewModel parentCategory)
        {
            int parentId = SafeCastToInt(parentCategory.Id);
            try
            {
                CategoryModel categories = await _categoryService.GetCategoryAsync(parentId, Settings.SelectedLanguageCode, Settings.SelectedMarket).ConfigureAwait(false);
                // Children sit one level below their parent, e.g. a level-1 parent gives level-2
                // children.
                int level = parentCategory.Level + 1;
                // Each child is expandable only when its model reports subcategories, and it
                // carries the parent id and the open main category id.
                return categories.SubCategories.Select(subCategory => new CategoryListItemViewModel(level, parentCategory.Id, SelectedMainCategory?.Id, subCategory, subCategory.HasSubCategories, false)).ToList();
            }
            catch (FlurlHttpException)
            {
                ShowWebServiceExceptionMessage();
                return null;
            }
            catch (Exception ex)
            {
                Logger.TrackError(ex);
                throw;
            }
        }

        protected override void OnSelected(CategoryListItemViewModel viewModel)
        {
            if (viewModel is null)
                return;

            if (viewModel.Level == 1)
            {
                // Set before loading the children so each child receives this main category's id.
                SelectedMainCategory = viewModel;
                Dispatcher.RunOnUiThread(async () =>
                {
                    // Replaces the whole list with the children, so only the chosen main
                    // category's subcategories remain visible.
                    Items.ClearAndAdd(await GetChildrenAsync(viewModel));
                });
                return;
            }
            // Any item not at level 1 opens the product list for its id and name.
            Dispatcher.RunOnUiThread(async () =>
            {
                await NavigationHelper.NavigateToProductListsAsync(viewModel.Id, viewModel.Name).ConfigureAwait(false);
            });
            return;
        }

        protected override void HandleSiblings(CategoryListItemViewModel item)
        {
            if (item is null)
                return;

            if (item.Level == 2)
            {
                // Finds the next level-2 item after this one in Items; e.g. level-2 items at
                // indexes 3, 4 and 5 with item at 4 yield the one at 5.
                var updated = Items?.FirstOrDefault(x => x.Level == item.Level && Items?.IndexOf(x) > Items?.IndexOf(item));

                if (updated != null)
                    updated.PreviousSiblingExpanded = item.Expanded;

            }
            return;
        }
    }
}
