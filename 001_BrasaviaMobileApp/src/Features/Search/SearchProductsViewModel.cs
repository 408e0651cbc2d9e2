/*
 * View model for the product search page, which switches between three mutually exclusive views:
 * recent searches, type-ahead results with suggestions while typing, and the full result list
 * after a submit. Typed text goes through SearchCommand and submitted text through ForceSearch;
 * both end in SearchAsync, which hands the query to the base class's refresh pipeline, and that
 * pipeline calls back into GetDataAsync, GetMoreDataAsync and AfterLoadItems. The last query is
 * kept in _latestSearchString and reused for filter changes, store changes, paging and the
 * recent-searches history. Header filter and store changes come in through the callbacks passed on
 * WhenEnter and run on the thread pool, while every visible-state change is marshalled to the UI
 * thread.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Brasavia.Mobile.App.Business.Common.Helpers;
using Brasavia.Mobile.App.Business.Common.Service.Find;
using Brasavia.Mobile.App.Business.Common.Service.Lorderen;
using Brasavia.Mobile.App.Common.Commands;
using Brasavia.Mobile.App.Common.Controls.List;
using Brasavia.Mobile.App.Common.Controls.Navigation;
using Brasavia.Mobile.App.Common.Controls.Search;
using Brasavia.Mobile.App.Common.Controls.Search.Message;
using Brasavia.Mobile.App.Common.Service.Cache.User;
using Brasavia.Mobile.App.Common.Service.Localization;
using Brasavia.Mobile.App.Features.Car;
using Brasavia.Mobile.App.Features.Product.Item;
using Brasavia.Mobile.App.Features.Search.Categories;
using Brasavia.Mobile.App.Features.Search.ListHeader;
using Brasavia.Mobile.App.Features.Search.ListHeader.Filter;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Helpers;
using GalaSoft.MvvmLight.Messaging;
using Xamarin.Forms;

namespace Brasavia.Mobile.App.Features.Search
{
    /// <summary>
    /// Also implements ISupportSuggestions; UseSuggestions is fixed to true, and the suggestion
    /// list is filled only while the type-ahead view is visible.
    /// </summary>
    public class SearchProductsViewModel : LoadMoreListViewModel, ISupportSuggestions
    {
        private readonly IFindService _findService;
        private readonly Business.Common.Helpers.IKeyboardHelper _keyboardHelper;
        private RelayCommand<string> _searchCommand;
        private string _resultInfoText;
        private bool _fullListIsVisible;
        private bool _typeAheadIsVisible;
        private bool _recentSearchesViewIsVisible;
        private string _typeAheadText;
        private bool _isSuggestionsVisible;
        private bool _showListIsVisible;
        private bool _hasItemsInResult;
        /// <summary>
        /// The last text handed to SearchAsync, including empty or too-short text. Filtering, store
        /// updates, paging and recent-search recording all read this value.
        /// </summary>
        private string _latestSearchString;
        private bool _showNoSearchResultText;
        private TapCommand<ISearchResultItem> _selectItem;
        private RelayCommand<string> _forceSearch;
        private RelayCommand _showFullList;

        public RecentSearchesViewModel RecentSearches { get; }

        public SearchListHeaderViewModel Header { get; }

        public bool UseSuggestions => true;

        public SearchProductsViewModel(IFindService findService,
                                       IUserAccountCache userAccountCache,
                                       Business.Common.Helpers.IKeyboardHelper keyboardHelper)
            : base(10)
        {
            _findService = findService;
            _keyboardHelper = keyboardHelper;

            RecentSearches = new RecentSearchesViewModel(userAccountCache);
            Suggestions = new Common.ObservableRangeCollection<Model.RecentSearchViewModel>();

            // The header callback only marks the page busy. The actual filter and store reactions
            // are wired later in WhenEnter.
            Header = new SearchListHeaderViewModel(new WeakAction(() =>
            {
                IsBusy = true;
            }));

            // Properties
            FullListIsVisible = false;
            TypeAheadIsVisible = false;
            // A new page starts on the recent-searches view, with both result views hidden.
            RecentSearchesViewIsVisible = true;
        }

        #region View switching -------------------------------------------------------

        /// <summary>
        /// Each of the three Switch methods sets exactly one of the three visibility flags to true,
        /// so the views never overlap. Load-more is turned off here and is only turned back on by
        /// RefreshListResult.
        /// </summary>
        private void SwitchToTypeAhead()
        {
            Dispatcher.RunOnUiThread(() =>
            {
                RecentSearchesViewIsVisible = false;
                TypeAheadIsVisible = true;
                FullListIsVisible = false;
                IsLoadMoreEnabled = false;
            });
        }

        /// <summary>
        /// Unlike the other two switches, this one leaves IsLoadMoreEnabled alone, because
        /// RefreshListResult decides it from the product count. It records a ViewSearchResults
        /// analytics event, using an empty term when no search has run yet.
        /// </summary>
        private void SwitchToList()
        {
            Dispatcher.RunOnUiThread(() =>
            {
                RecentSearchesViewIsVisible = false;
                TypeAheadIsVisible = false;
                FullListIsVisible = true;
            });

            Analytics.TrackEvent(new Common.Service.Logging.AnalyticsEvent(Common.Service.Logging.AnalyticsEventName.ViewSearchResults)
            {
                { Common.Service.Logging.AnalyticsParameter.SearchTerm, _latestSearchString ?? string.Empty }
            });
        }

        private void SwitchToRecentSearchView()
        {
            Dispatcher.RunOnUiThread(() =>
            {
                RecentSearchesViewIsVisible = true;
                TypeAheadIsVisible = false;
                FullListIsVisible = false;
                IsLoadMoreEnabled = false;
                // Reloads the stored history each time this view is shown, so searches recorded by
                // RefreshListResult appear.
                RecentSearches.Refresh.Execute(null);
            });
        }

        #endregion

        public Common.ObservableRangeCollection<Model.RecentSearchViewModel> Suggestions { get; }

        public RelayCommand<string> SearchCommand
        {
            get
            {
                return _searchCommand ?? (_searchCommand = new RelayCommand<string>(async (searchText) =>
                {
                    // Typing while the full list or the recent-searches view is shown brings the
                    // type-ahead view back and hides the "show result" button until AfterLoadItems
                    // sets it again.
                    if (ShowListIsVisible || !TypeAheadIsVisible)
                    {
                        Dispatcher.RunOnUiThread(() =>
                        {
                            ShowListIsVisible = false;
                            SwitchToTypeAhead();
                        });
                    }

                    // forceSearch is false, so SearchAsync needs at least 3 characters before it
                    // queries the service.
                    await SearchAsync(searchText, false).ConfigureAwait(false);
                }));
            }
        }

        public string ResultInfoText
        {
            get { return _resultInfoText; }
            set { Set(ref _resultInfoText, value); }
        }

        public bool FullListIsVisible
        {
            get { return _fullListIsVisible; }
            set { Set(ref _fullListIsVisible, value); }
        }

        public bool TypeAheadIsVisible
        {
            get { return _typeAheadIsVisible; }
            set { Set(ref _typeAheadIsVisible, value); }
        }

        public bool RecentSearchesViewIsVisible
        {
            get { return _recentSearchesViewIsVisible; }
            set { Set(ref _recentSearchesViewIsVisible, value); }
        }

        public string TypeAheadText
        {
            get { return _typeAheadText; }
            set { Set(ref _typeAheadText, value); }
        }

        public bool IsSuggestionsVisible
        {
            get { return _isSuggestionsVisible; }
            set { Set(ref _isSuggestionsVisible, value); }
        }

        public bool ShowListIsVisible
        {
            get { return _showListIsVisible; }
            set { Set(ref _showListIsVisible, value); }
        }

        public bool HasItemsInResult
        {
            get { return _hasItemsInResult; }
            set { Set(ref _hasItemsInResult, value); }
        }

        public string LatestSearchString
        {
            get { return _latestSearchString; }
            set { Set(ref _latestSearchString, value); }
        }

        public bool ShowNoSearchResultText
        {
            get { return _showNoSearchResultText; }
            set { Set(ref _showNoSearchResultText, value); }
        }

        public TapCommand<ISearchResultItem> SelectItem
        {
            get
            {
                return _selectItem ?? (_selectItem = new TapCommand<ISearchResultItem>(async item =>
                {
                    // Only product and category rows navigate; a null tap or any other item type
                    // does nothing.
                    if (item == null)
                    {
                        return;
                    }

                    if (item is ProductItemViewModel product)
                    {
                        CloseKeyboard();
                        NavigateToProductList(product.Model);
                        return;
                    }

                    if (item is CategorySearchResultViewModel category)
                    {
                        CloseKeyboard();
                        // Opens the product list for a category, using its ProductId as the
                        // identifier and its Title as the page title.
                        await NavigationHelper.NavigateToGlobalProductListPageAsync(category.ProductId.ToString(), category.Title).ConfigureAwait(false);
                    }
                }));
            }
        }

        public RelayCommand<string> ForceSearch
        {
            get
            {
                return _forceSearch ?? (_forceSearch = new RelayCommand<string>(async (searchString) =>
                {
                    // Removes focus from the search bar before any early return, so the keyboard
                    // closes even on an empty submit.
                    Messenger.Default.Send(new ChangeSearchFocusMessage(false, this));

                    if (string.IsNullOrEmpty(searchString))
                    {
                        return;
                    }

                    try
                    {
                        // Check if searchString is brasaviaId
                        if (BrasaviaIdHelper.IsBrasaviaId(searchString))
                        {
                            // Clears the items before the lookup. This makes the later reuse check
                            // fail, so the normal search below always runs as well.
                            ClearOldSearchResult();

                            // Asks for a single hit. If one is found, the app opens that product
                            // page, but execution still continues to the list search below.
                            var searchResult = await _findService.GetSearchResultAsync(new SearchFilter
                            {
                                StoreId = Header.StorePicker.Value.Id,
                                LanguageCode = Settings.SelectedLanguageCode,
                                Query = searchString,
                                From = 0,
                                Take = 1
                            }, CancellationToken.None).ConfigureAwait(false);

                            if (searchResult?.Products?.Any() == true)
                            {
                                CloseKeyboard();
                                var viewModel = searchResult.Products.First();
                                NavigateToProductList(viewModel);
                            }
                        }

                        if (LicensePlateHelper.IsLicensePlate(searchString))
                        {
                            // A license-plate match opens the car page on the UI thread when the
                            // car lookup returns data. As with the ID branch, the list search
                            // below still runs.
                            var carInfo = await CarHelper.GetCarAsync(searchString, Settings.SelectedMarket, Settings.SelectedLanguageCode, CancellationToken.None).ConfigureAwait(false);
                            if (carInfo != null)
                            {
                                Dispatcher.RunOnUiThread(async () =>
                                {
                                    CloseKeyboard();
                                    await NavigationHelper.NavigateToLorderenFindPageAsync(carInfo).ConfigureAwait(false);
                                });
                            }
                        }

                        // Always search fot it, in case of special products being used for searching
                        SwitchToList();

                        // Submitting the same text that type-ahead already loaded reuses the
                        // loaded items instead of searching again. The comparison ignores case, so
                        // "Drill" after "drill" also reuses them. A 2-character submit never
                        // matches here, because type-ahead did not load anything for it, so it
                        // always takes the search path below.
                        // An article or product number always searches again, because the branch
                        // above has cleared the items.
                        if (_latestSearchString != null &&
                            !BrasaviaIdHelper.IsBrasaviaId(searchString) &&
                            _latestSearchString.Equals(searchString, StringComparison.InvariantCultureIgnoreCase) &&
                            _latestSearchString.Length >= 3)
                        {
                            RefreshListResult();
                        }
                        else
                        {
                            Dispatcher.RunOnUiThread(() =>
                            {
                                HasItemsInResult = false;
                                ShowNoSearchResultText = false;
                            });

                            // forceSearch is true here, so a 2-character submit such as "ab" is
                            // searched, whereas typing "ab" stops at the length check.
                            await SearchAsync(searchString, true).ConfigureAwait(false);
                        }
                    }
                    catch (Flurl.Http.FlurlHttpException)
                    {
                        ShowWebServiceExceptionMessage();
                    }
                    catch (Exception e)
                    {
                        Logger.TrackError(e, false);
                        throw;
                    }
                }));
            }
        }

        public RelayCommand ShowFullList
        {
            get
            {
                // Shows the full list for what type-ahead already loaded, without a new request,
                // and records the search in the recent-search history.
                return _showFullList ?? (_showFullList = new RelayCommand(() =>
                {
                    // This will hide the keyboard
                    Messenger.Default.Send(new ChangeSearchFocusMessage(false, this));

                    SwitchToList();
                    RefreshListResult();
                }));
            }
        }

        protected override void WhenEnter()
        {
            // Passes !IsLoaded along with weak callbacks for filter and store changes, so the
            // header does not keep this view model alive.
            Header.WhenEnter(!IsLoaded, new WeakAction(this, FilterChanged), new WeakAction(this, WhenStoreChanged), null);

            // The focus listener is registered only on Android and is removed in WhenLeave. It
            // hides the tab bar while the search bar has focus and shows the suggestion overlay.
            if (Device.RuntimePlatform == Device.Android)
            {
                // This is received when the searhbar is focused or not
                Messenger.Default.Register<ChangeSearchFocusMessage>(this, x =>
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        Shell.SetTabBarIsVisible(Shell.Current, !x.SetFocus);
                        // The platform check repeats the outer one, so on this path the value
                        // always equals x.SetFocus.
                        IsSuggestionsVisible = x.SetFocus && Device.RuntimePlatform == Device.Android;
                    });
                });
            }

            Refresh.Execute(null);
        }

        private void FilterChanged()
        {
            // Fire-and-forget: the header callback returns at once, and the re-query runs on the
            // thread pool.
            Task.Run(async () =>
            {
                await FilterAsync().ConfigureAwait(false);
            });
        }

        private void WhenStoreChanged()
        {
            Task.Run(async () =>
            {
                await UpdateStoreAsync().ConfigureAwait(false);
            });
        }

        protected override void WhenLeave()
        {
            Header.WhenLeave();

            // Pairs with the registration in WhenEnter so that repeated enters do not pile up
            // handlers.
            Messenger.Default.Unregister<ChangeSearchFocusMessage>(this);
        }

        private void ClearOldSearchResult()
        {
            Dispatcher.RunOnUiThread(() =>
            {
                Items.Clear();
                ResultInfoText = string.Empty;
                Suggestions.Clear();

                // When the full list is showing, this also refreshes its counters. Because items
                // were just cleared, that typically shows the no-result text, and it also adds
                // _latestSearchString to the recent searches.
                if (FullListIsVisible)
                {
                    RefreshListResult();
                }
            });
        }

        protected override Task RefreshAsync(object parameter)
        {
            //This runs when you enter the page, just before searchbar gets focus

            if (RecentSearchesViewIsVisible)
            {
                // Reloads the history only when the recent-searches view is the one on screen.
                RecentSearches.Refresh.Execute(null);
            }

            if (!IsLoaded)
            {
                // On first load only, focus is requested about 400 ms later. The wait lets the
                // page finish appearing before the search bar is focused and the keyboard opens.
                Task.Run(async () =>
                {
                    await Task.Delay(400).ConfigureAwait(false);

                    Dispatcher.RunOnUiThread(() =>
                    {
                        Messenger.Default.Send(new ChangeSearchFocusMessage(true, this));
                    });
                });
            }

            return base.RefreshAsync(parameter);
        }

        private async Task SearchAsync(string searchString, bool forceSearch)
        {
            // Stored before any checks, so an empty or short query also replaces the previous
            // value that later paging or a submit will compare against.
            LatestSearchString = searchString;

            // Every new query starts from an empty filter. GetDataAsync then rebuilds the filter
            // groups from the response.
            Header.FilterPicker.Reset(new SearchFilterContainer());

            // Empty query or no query at all.
            if (string.IsNullOrEmpty(searchString))
            {
                // Cancels the pending request first, so a late response cannot repopulate the list
                // that is about to be cleared.
                CancelOldSearch();
                ClearOldSearchResult();
                SwitchToRecentSearchView();
                return;
            }

            // Threshold is 2 characters for a submit and 3 while typing. For example, "dr"
            // submitted passes because 2 < 2 is false, but "dr" typed stops here and clears the
            // old results.
            if (searchString.Length < (forceSearch ? 2 : 3))
            {
                CancelOldSearch();
                ClearOldSearchResult();
                return;
            }

            // The false argument is the isFiltering flag, the same one FilterAsync sets to true.
            // The base refresh then calls GetDataAsync with it.
            await InternalRefreshAsync(searchString, false).ConfigureAwait(false);
        }

        private async Task FilterAsync()
        {
            // Re-runs the last query with the current filter selection. Because isFiltering is
            // true, GetDataAsync updates the group counts instead of resetting the filter picker.
            await InternalRefreshAsync(_latestSearchString, isFiltering: true).ConfigureAwait(false);
        }

        private async Task UpdateStoreAsync()
        {
            // Nothing to update when no results are loaded yet.
            if (Items == null || !Items.Any())
            {
                return;
            }

            // The store ID is read once before the request, so the stock update below uses the
            // store that was selected when the update started.
            var storeId = Header.StorePicker.Value.Id;

            try
            {
                // Re-fetches every product already loaded, from offset 0 with LoadedCountProducts
                // items, to get fresh stock data for the new store without rebuilding the list.
                var result = await _findService.GetSearchResultAsync(CreateSearchFilter(_latestSearchString, 0, LoadedCountProducts), CancellationToken.None).ConfigureAwait(false);

                await Dispatcher.RunOnUiThreadAsync(() =>
                {
                    foreach (var item in Items.Where(x => x.ItemType == SearchResultItemType.Product).Cast<ProductItemViewModel>())
                    {
                        // Matches by product ID. A loaded product that is missing from the new
                        // response gets null stock info.
                        var product = result.Products.FirstOrDefault(x => x.Id == item.ProductId);

                        item.StockAndStore.UpdateStockAndLocation(product?.AllStoresStockInfo, storeId);
                    }
                });
            }
            catch (Flurl.Http.FlurlHttpException)
            {
                ShowWebServiceExceptionMessage();
            }
            catch (Exception e)
            {
                // Unlike ForceSearch, other errors are only logged here and not rethrown, because
                // this runs as a fire-and-forget store callback.
                Logger.TrackError(e, false);
            }
        }

        protected override async Task<LoadResult<ISearchResultItem>> GetDataAsync(string query, int pageSize, bool isFiltering, CancellationToken cancellationToken)
        {
            // Always starts from offset 0, because this loads the first page. Later pages come
            // from GetMoreDataAsync.
            var searchFilter = CreateSearchFilter(query, 0, pageSize);

            try
            {
                var searchResult = await _findService.GetSearchResultAsync(searchFilter, cancellationToken).ConfigureAwait(false);

                Analytics.TrackEvent(new Common.Service.Logging.AnalyticsEvent(Common.Service.Logging.AnalyticsEventName.Search)
                {
                    { Common.Service.Logging.AnalyticsParameter.SearchTerm, query }
                });

                if (TypeAheadIsVisible)
                {
                    // Removes the <strong> highlight tags and drops any suggestion equal to the
                    // query, ignoring case. A missing suggestion list becomes an empty one.
                    var suggestionViewModels = searchResult?.Suggestions
                        ?.Select(x => new Model.RecentSearchViewModel(new Model.RecentSearchModel
                        {
                            SearchType = Model.RecentSearchType.Search,
                            Value = x.Replace("<strong>", string.Empty).Replace("</strong>", string.Empty)
                        }))
                        .Where(x => !x.Text.Equals(query, StringComparison.InvariantCultureIgnoreCase))
                        .ToList()
                        ?? new System.Collections.Generic.List<Model.RecentSearchViewModel>();

                    Dispatcher.RunOnUiThread(() =>
                    {
                        // Checked on the UI thread, so suggestions from a request that was
                        // superseded while being dispatched are dropped.
                        if (!cancellationToken.IsCancellationRequested)
                        {
                            Suggestions.ClearAndAdd(suggestionViewModels);
                        }
                    });
                }

                // Create result
                var total = 0;
                var items = new System.Collections.Generic.List<ISearchResultItem>();

                // Categories
                if (searchResult?.Categories?.Any() == true)
                {
                    // Only show categories on first page and unfiltered
                    if (!isFiltering || (Header.FilterPicker.Value?.IsEmpty ?? true))
                    {
                        var viewModels = searchResult.Categories.Select(x => new CategorySearchResultViewModel(x));

                        items.AddRange(viewModels);
                        // Total counts categories as well as product hits. For example, 3
                        // categories and 120 hits give Total 123 but TotalProducts 120, and only
                        // the latter enables load-more.
                        total += viewModels.Count();
                    }
                }

                // Products
                if (searchResult?.Products?.Any() == true)
                {
                    items.AddRange(searchResult.Products.Select(x => new ProductItemViewModel(x, searchFilter.StoreId, true, true)));
                    // Uses the server's total hit count, not the number of products on this page,
                    // so the total covers pages not loaded yet.
                    total += searchResult.TotalNumberOfHits;
                }

                // A filter change keeps the user's selected groups and only refreshes their
                // counts. A new query replaces the groups with those from the response.
                if (isFiltering)
                {
                    Header.FilterPicker.UpdateGroupCounts(searchResult?.FilterGroups?.ToList());
                }
                else
                {
                    var filter = new SearchFilterContainer
                    {
                        Groups = searchResult?.FilterGroups?.ToList() ?? new System.Collections.Generic.List<SearchFilterGroup>(),
                        Query = query,
                        Offset = 0,
                        PageSize = pageSize
                    };

                    Header.FilterPicker.Reset(filter);
                }

                return new LoadResult<ISearchResultItem>
                {
                    Total = total,
                    TotalProducts = searchResult?.TotalNumberOfHits ?? 0,
                    Items = items.ToList()
                };
            }
            catch (Flurl.Http.FlurlHttpException)
            {
                // On a service error the message is shown and the method returns null instead of a
                // LoadResult. Any other error is logged and rethrown.
                ShowWebServiceExceptionMessage();
            }
            catch (Exception e)
            {
                Logger.TrackError(e, false);
                throw;
            }

            return null;
        }

        /// <summary>
        /// Later pages contain only products; categories are added only on the first page in
        /// GetDataAsync. The request uses _latestSearchString with the current filter and store.
        /// </summary>
        protected override async Task<System.Collections.Generic.IEnumerable<ISearchResultItem>> GetMoreDataAsync(int offset, int pageSize, CancellationToken cancellationToken)
        {
            var searchFilter = CreateSearchFilter(_latestSearchString, offset, pageSize);

            try
            {
                var searchResult = await _findService.GetSearchResultAsync(searchFilter, cancellationToken).ConfigureAwait(false);

                // If there is no result object this gives null. If Products itself is null, Select
                // throws, and that exception is caught and logged below.
                return searchResult?.Products
                    .Select(model => new ProductItemViewModel(model, searchFilter.StoreId, true, true))
                    .ToList();
            }
            catch (Flurl.Http.FlurlHttpException)
            {
                ShowWebServiceExceptionMessage();
            }
            catch (Exception e)
            {
                Logger.TrackError(e, false);
            }

            // Reached after any handled exception, so a failed page returns null and nothing is
            // rethrown.
            return null;
        }

        /// <summary>
        /// Reads both header pickers without null checks, so both need a value before any query
        /// runs. SearchAsync resets the filter picker beforehand to make sure of that.
        /// </summary>
        private SearchFilter CreateSearchFilter(string query, int offset, int pageSize)
        {
            var filters = Header.FilterPicker.Value;

            return new SearchFilter
            {
                StoreId = Header.StorePicker.Value.Id,
                LanguageCode = Settings.SelectedLanguageCode,
                Query = query,
                From = offset,
                Take = pageSize,
                FilterGroups = filters.Groups,
                IsInStock = filters.IsInStock,
                SortBy = filters.SortBy,
                SortDir = filters.SortDirection
            };
        }

        /// <summary>
        /// Called after items are loaded. It updates the full-list counters, or, in type-ahead, the
        /// button that opens the full list.
        /// </summary>
        protected override void AfterLoadItems(System.Collections.Generic.IEnumerable<ISearchResultItem> viewModels, CancellationToken cancellationToken)
        {
            if (FullListIsVisible)
            {
                RefreshListResult();
            }

            if (TypeAheadIsVisible && TotalCount > 0)
            {
                Task.Run(async () =>
                {
                    // Slight deley to let new suggestions arrive
                    await Task.Delay(TimeSpan.FromMilliseconds(200), cancellationToken).ConfigureAwait(false);

                    Dispatcher.RunOnUiThread(() =>
                    {
                        // Shows TotalCount, so the count in the button includes categories. For
                        // example, with 3 categories and 120 hits it shows "(123)".
                        TypeAheadText = $"{AppResources.SearchProductsView_ShowResult} ({TotalCount})";
                        ShowListIsVisible = TotalCount > 0;
                    });
                }, cancellationToken);
            }
        }

        private void RefreshListResult()
        {
            Dispatcher.RunOnUiThread(() =>
            {
                // Read once so that HasItemsInResult and the result text use the same value.
                var count = TotalCount;
                HasItemsInResult = count > 0;
                IsLoadMoreEnabled = TotalCountProducts > 0;

                if (HasItemsInResult)
                {
                    ResultInfoText = $"{count} {AppResources.SearchProductsView_Products}";
                    ShowNoSearchResultText = false;
                }
                else
                {
                    ResultInfoText = $"0 {AppResources.SearchProductsView_Products}";
                    ShowNoSearchResultText = true;
                }
            });

            Task.Run(async () =>
            {
                // Every list refresh records the last query in the history on the thread pool,
                // without waiting for it.
                await RecentSearches.AddSearchToRecentSearchAsync(_latestSearchString).ConfigureAwait(false);
            });
        }

        private void NavigateToProductList(Business.Common.Service.Product.ProductModel model)
        {
            // Runs on the UI thread because the navigation call needs it; the stock info is
            // cleared just before the page opens.
            Dispatcher.RunOnUiThread(async () =>
            {
                // Remove old stock info
                model.AllStoresStockInfo = null;
                await NavigationHelper.NavigateToProductPageAsync(model).ConfigureAwait(false);
            });
        }

        /// <summary>
        /// Public so other code can close the keyboard. The keyboard helper is always called on the
        /// UI thread.
        /// </summary>
        public void CloseKeyboard()
        {
            Dispatcher.RunOnUiThread(() =>
            {
                _keyboardHelper.HideKeyboard();
            });
        }
    }
}
