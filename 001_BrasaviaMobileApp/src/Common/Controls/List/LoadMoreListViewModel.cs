using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Brasavia.Mobile.App.Common.Extensions;
using Brasavia.Mobile.App.Features.AppShell;
using Brasavia.Mobile.App.Features.Search;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Views;
using Xamarin.Essentials;

namespace Brasavia.Mobile.App.Common.Controls.List
{
    /// <summary>
    /// Total counts every entry and TotalProducts only product entries. Their difference is the
    /// number of non-product entries.
    /// </summary>
    public class LoadResult<T> where T : ISearchResultItem
    {
        public IEnumerable<T> Items { get; set; }
        public int Total { get; set; }
        public int TotalProducts { get; set; }
    }

    public abstract class LoadMoreListViewModel : LoadMoreListViewModelBase<ISearchResultItem>
    {
        protected LoadMoreListViewModel(int pageSize) : base(pageSize)
        {
        }
    }

    /// <summary>
    /// A list that refreshes with GetDataAsync and then appends pages with GetMoreDataAsync while
    /// the user scrolls near the end.
    /// </summary>
    public abstract class LoadMoreListViewModelBase<T> : PageBaseViewModel, ILoadMoreSupportIncrementalLoading where T : ISearchResultItem
    {
        //Last results
        protected abstract Task<LoadResult<T>> GetDataAsync(string parameter, int pageSize, bool isFiltering, CancellationToken cancellationToken);

        //Load more results
        protected abstract Task<IEnumerable<T>> GetMoreDataAsync(int offset, int pageSize,
            CancellationToken cancellationToken);

        // Call after `GetDataAsync` or `GetMoreDataAsync`
        protected abstract void AfterLoadItems(IEnumerable<T> viewModels, CancellationToken cancellationToken);

        protected LoadMoreListViewModelBase(int pageSize)
        {
            PageSize = pageSize;
            Items = new ObservableRangeCollection<T>();
            // The threshold scales with screen height, so taller screens start the next page
            // earlier. For example, a height of 800 gives floor(800 / 140) + 3 = 5 + 3 = 8 items.
            var heightPercision = Math.Floor(AppSizesHelper.ScreenHeight / 140) + 3; //it's nice if it's based on screen height.
            _loadMoreThresHold = (int)heightPercision; //Can't be too much heigh since the wait for the 'paging' is to big.
            _searches = new ConcurrentDictionary<int, CancellationTokenSource>();
            Items.CollectionChanged += CollectionChanged;
        }
        private readonly int _loadMoreThresHold;

        public ObservableRangeCollection<T> Items { get; }

        public bool IsLoadMoreEnabled { get; set; }

        public int PageSize { get; }

        public int TotalCount
        {
            get;
            private set;
        }

        public int TotalCountProducts
        {
            get;
            private set;
        }

        public int LoadedCountProducts
        {
            get;
            private set;
        }

        public bool HasMoreItems => LoadedCountProducts < TotalCountProducts;


        private bool _isItemsEmpty;
        public bool IsItemsEmpty
        {
            get => _isItemsEmpty;
            set => Set(ref _isItemsEmpty, value);
        }
        /// <summary>
        /// Non-null only while a page load is running.
        /// </summary>
        public CancellationTokenSource LoadMoreItemCancellationSource;
        /// <summary>
        /// Holds one source per running refresh, keyed by its search key. Each one is removed when
        /// its refresh finishes.
        /// </summary>
        private readonly ConcurrentDictionary<int, CancellationTokenSource> _searches;

        private bool _incrementalIsBusy;
        public bool IncrementalIsBusy
        {
            get => _incrementalIsBusy;
            private set => Set(ref _incrementalIsBusy, value);
        }

        private int _latestSearchKey;

        /// <summary>
        /// IsItemsEmpty follows Items on every change, including Clear and AddRange.
        /// </summary>
        private void CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (Items.Count == 0)
            {
                IsItemsEmpty = true;
                return;
            }

            IsItemsEmpty = false;
        }
        /// <summary>
        /// Resets all counters and disables paging before cancelling every pending refresh and the
        /// running page load.
        /// </summary>
        protected void CancelOldSearch()
        {
            TotalCount = 0;
            TotalCountProducts = 0;
            LoadedCountProducts = 0;
            IsLoadMoreEnabled = false;


            foreach (var search in _searches)
            {
                search.Value.Cancel();
            }

            _latestSearchKey = 0;

            if (LoadMoreItemCancellationSource != null)
            {
                LoadMoreItemCancellationSource.Cancel();
            }
        }

        /// <summary>
        /// Dispose only when this call removed the entry, so a key removed twice is disposed once.
        /// </summary>
        private void RemoveSearchCancellation(int key)
        {
            if (_searches.TryRemove(key, out var oldSearch))
            {
                oldSearch.Dispose();
                oldSearch = null;
            }
        }

        protected async Task InternalRefreshAsync(string parameter, bool isFiltering)
        {
            Stopwatch sw = null;
            if (DeviceInfo.Platform.IsAndroid())
            {
                sw = Stopwatch.StartNew();
            }

            CancelOldSearch();

            

            Dispatcher.RunOnUiThread(() => //Feels wrong to wrap with this, but gets som cateries eventhow as this have to be on UI thread..
            {
                IsBusy = true;
            });

            var searchCancellationTokenSource = new CancellationTokenSource();
            // The key comes from the source's hash code and is used both in _searches and as
            // _latestSearchKey. Zero means no search is registered, because CancelOldSearch resets
            // it and the load-more commands refuse to run on 0.
            var searchKey = searchCancellationTokenSource.GetHashCode();
            _latestSearchKey = searchKey;
            _searches.TryAdd(searchKey, searchCancellationTokenSource);

            try
            {
                var result = await GetDataAsync(parameter, PageSize, isFiltering, searchCancellationTokenSource.Token).ConfigureAwait(false);

                // A newer refresh cancels this source through CancelOldSearch. Its results are
                // then dropped without touching Items or the counters.
                if (searchCancellationTokenSource.IsCancellationRequested)
                {
                    RemoveSearchCancellation(searchKey);

                    Dispatcher.RunOnUiThread(() => //Also a bit wrong..
                    {
                        IsBusy = false;
                    });

                    return;
                }

                if (DeviceInfo.Platform.IsAndroid())
                {
                    // On Android, keep the busy state for at least 500 ms from the start. For
                    // example, a 180 ms fetch waits another 320 ms. The wait uses the search
                    // token, so a newer search ends it through the OperationCanceledException
                    // path.
                    var delayAsCurrentTime = Math.Max((500) - sw.ElapsedMilliseconds, 0);
                    if (delayAsCurrentTime > 0)
                        await Task.Delay((int)delayAsCurrentTime, searchCancellationTokenSource.Token);
                }

                // Null, no items or a zero total all count as an empty result, and paging stays
                // disabled.
                if (result?.Items == null || !result.Items.Any() || result.Total == 0)
                {
                    IsLoadMoreEnabled = false;
                    TotalCount = 0;
                    TotalCountProducts = 0;
                    LoadedCountProducts = 0;

                    Dispatcher.RunOnUiThread(() =>  //Also a bit wrong..
                    {
                        // AfterLoadItems still receives an empty list and busy is cleared even
                        // when the clear is skipped for a cancelled search.
                        if (searchCancellationTokenSource.IsCancellationRequested == false)
                        {
                            Items.Clear();
                        }

                        AfterLoadItems(new List<T>(), searchCancellationTokenSource.Token);

                        RemoveSearchCancellation(searchKey);

                        IsBusy = false;
                    });

                    return;
                }

                var viewModels = result.Items.ToList();

                Dispatcher.RunOnUiThread(() =>  //Also a bit wrong..
                {
                    // Check again on the UI thread, because a newer search may have cancelled this
                    // one after the background check.
                    if (searchCancellationTokenSource.IsCancellationRequested)
                    {
                        RemoveSearchCancellation(searchKey);
                        return;
                    }

                    TotalCount = result.Total;
                    TotalCountProducts = result.TotalProducts; //No more wuth empty product lists.
                    // Only product entries count toward LoadedCountProducts. That value is the
                    // paging offset and is compared with TotalCountProducts in HasMoreItems.
                    LoadedCountProducts = viewModels.Count(x => x.ItemType == SearchResultItemType.Product); //No more wuth empty product lists.

                    Items.ClearAndAdd(viewModels);

                    AfterLoadItems(viewModels, searchCancellationTokenSource.Token);

                    RemoveSearchCancellation(searchKey);

                    IsBusy = false;
                });
            }
            catch (OperationCanceledException)
            {

                Dispatcher.RunOnUiThread(() =>//Also a bit wrong..
                {
                    IsBusy = false;
                });

                RemoveSearchCancellation(searchKey);
            }
            catch (Exception e)
            {
                Dispatcher.RunOnUiThread(() =>  //Also a bit wrong..
                {
                    IsBusy = false;
                });

                RemoveSearchCancellation(searchKey);
                Logger.TrackError(e);
            }
        }

        private RelayCommand<object> _loadMoreItems;

        public RelayCommand<object> LoadMoreItems
        {
            get
            {
                return _loadMoreItems ?? (_loadMoreItems = new RelayCommand<object>(async (item) =>
                {
                    if (this.IsActive == false)
                        return;

                    if (IsBusy)
                        return;

                    if (IsLoadMoreEnabled == false)
                        return;

                    // Non-null means a page load is already running, so only one page request is
                    // in flight at a time.
                    if (LoadMoreItemCancellationSource != null)
                        return;
                            
                    if (HasMoreItems == false)
                        return;

                    if (_latestSearchKey == 0)
                        return;

                    if (!(item is T tItem))
                    {
                        return;
                    }
                    var current = Items?.IndexOf(tItem) ?? 0;
                    // This subtracts the number of non-product entries so the position counts only
                    // products. For example, with TotalCount 30 and TotalCountProducts 25, the
                    // item at 22 maps to 17. With 20 products loaded and a threshold of 8, 17 >
                    // 12, so a page is fetched.
                    var index = current - (TotalCount - TotalCountProducts);
                    if (index < 0)
                    {
                        index = 0;
                    }
                    // Only load once the visible item is within the threshold of the last loaded
                    // product. Earlier items return without a request.
                    if (index <= LoadedCountProducts - _loadMoreThresHold)
                        return;
                                

                    // Capture the search this page belongs to, so results arriving after a new
                    // search are discarded.
                    var searchKey = _latestSearchKey;

                    if (LoadMoreItemCancellationSource != null)
                    {
                        return;
                    }

                    LoadMoreItemCancellationSource = new CancellationTokenSource();


                    Dispatcher.RunOnUiThread(() => //We need this to run on the UI thread 'cos data binding forms event in code behind doesn't run on the UI thread.. This could cause a exception when data types values change from a backgrounded thread and cause the error, "Unhandled exception occurred while posting collection updates."
                    {
                        IncrementalIsBusy = true;
                    });

                    try
                    {
                        if (LoadMoreItemCancellationSource.IsCancellationRequested)
                        {
                            ResetLoadMore();
                            return;
                        }

                        // The offset counts products loaded so far, not all entries in Items.
                        var results = await GetMoreDataAsync(LoadedCountProducts, PageSize, LoadMoreItemCancellationSource.Token).ConfigureAwait(false); // We don't want EndPoint for "total" and reuse it for paging to reduce amount of calls.

                        if (results == null || !results.Any())
                        {
                            ResetLoadMore();
                            return;
                        }

                        var itemsToAdd = results.ToList();


                        Dispatcher.RunOnUiThread(() => //We need this to run on the UI thread 'cos data binding forms event in code behind doesn't run on the UI thread.. This could cause a exception when data types values change from a backgrounded thread and cause the error, "Unhandled exception occurred while posting collection updates."
                        {
                            if (_latestSearchKey != searchKey) //If this happens then there is much bigger issues somewhere or really really slow pc.
                            {
                                ResetLoadMore();
                                return;
                            }

                            // CancelOldSearch cancels this source. A cancelled page is dropped,
                            // but ResetLoadMore still runs so the next load can start.
                            if (LoadMoreItemCancellationSource.IsCancellationRequested == false)
                            {
                                Items.AddRange(itemsToAdd);
                                LoadedCountProducts += itemsToAdd.Count;
                            }

                            ResetLoadMore();
                        });

                    }
                    catch (OperationCanceledException)
                    {
                        ResetLoadMore();
                    }
                    catch (Exception e)
                    {
                        ResetLoadMore();
                        Logger.TrackError(e);
                    }
                }, false));
            }
        }


        private readonly SemaphoreSlim _semaphoreSlim = new SemaphoreSlim(1);
        private RelayCommand _loadMoreItems2;
        public RelayCommand LoadMoreItems2
        {
            get
            {
                return _loadMoreItems2 ?? (_loadMoreItems2 = new RelayCommand(async () =>
                {
                    if (this.IsActive == false)
                        return;

                    if (IsBusy)
                        return;

                    if (IsLoadMoreEnabled == false)
                        return;

                    if (LoadMoreItemCancellationSource != null)
                        return;
                            
                    if (HasMoreItems == false)
                        return;

                    if (_latestSearchKey == 0)
                        return;

                    var searchKey = _latestSearchKey;

                    if (LoadMoreItemCancellationSource != null)
                    {
                        return;
                    }

                    // Return instead of queueing when a load already holds the semaphore.
                    if (_semaphoreSlim.CurrentCount == 0)
                        return;

                    await _semaphoreSlim.WaitAsync().ConfigureAwait(false);

                    LoadMoreItemCancellationSource = new CancellationTokenSource();


                    Dispatcher.RunOnUiThread(() => //We need this to run on the UI thread 'cos data binding forms event in code behind doesn't run on the UI thread.. This could cause a exception when data types values change from a backgrounded thread and cause the error, "Unhandled exception occurred while posting collection updates."
                    {
                        IncrementalIsBusy = true;
                    });

                    try
                    {
                        if (LoadMoreItemCancellationSource.IsCancellationRequested)
                        {
                            return;
                        }

                        var results = await GetMoreDataAsync(LoadedCountProducts, PageSize, LoadMoreItemCancellationSource.Token).ConfigureAwait(false); // We don't want EndPoint for "total" and reuse it for paging to reduce amount of calls.

                        if (results == null || !results.Any())
                        {
                            return;
                        }

                        var itemsToAdd = results.ToList();
                                

                        Dispatcher.RunOnUiThread(() => //We need this to run on the UI thread 'cos data binding forms event in code behind doesn't run on the UI thread.. This could cause a exception when data types values change from a backgrounded thread and cause the error, "Unhandled exception occurred while posting collection updates."
                        {
                            try
                            {
                                if (_latestSearchKey != searchKey) //If this happens then there is much bigger issues somewhere or really really slow pc.
                                {
                                    return;
                                }



                                // The finally block's ResetLoadMore may run before this posted
                                // block, so the source can already be null here. Null is treated
                                // as not cancelled.
                                if (LoadMoreItemCancellationSource == null ||//This shouldn't be null ever, it's now not so nice bypass of a bug causing a Disposed exception.
                                    LoadMoreItemCancellationSource.IsCancellationRequested == false)
                                {
                                    Items.AddRange(itemsToAdd);
                                    LoadedCountProducts += itemsToAdd.Count;
                                }
                            }
                            catch (ObjectDisposedException e)
                            {
                                Logger.TrackError(e);
                            }
                            catch (Exception e)
                            {
                                Logger.TrackError(e);
                            }
                        });
                        return;
                    }
                    catch (OperationCanceledException)
                    {
                        return;
                    }
                    catch (Exception e)
                    {
                        Logger.TrackError(e);
                        return;
                    }
                    finally
                    {
                        // This always runs, including on the early returns, so the source is
                        // cleared and the semaphore released for the next load.
                        ResetLoadMore();

                        _semaphoreSlim.Release();
                    }
                }, false));
            }
        }

        /// <summary>
        /// Disposes and clears the page-load source so the null checks in the commands allow a new
        /// load. The busy flag is cleared on the UI thread.
        /// </summary>
        private void ResetLoadMore()
        {
            LoadMoreItemCancellationSource?.Dispose();

            LoadMoreItemCancellationSource = null;

            Dispatcher.RunOnUiThread(() => //We need this to run on the UI thread 'cos data binding forms event in code behind doesn't run on the UI thread.. This could cause a exception when data types values change from a backgrounded thread and cause the error, "Unhandled exception occurred while posting collection updates."
            {
                IncrementalIsBusy = false;
            });
        }


    }
}
