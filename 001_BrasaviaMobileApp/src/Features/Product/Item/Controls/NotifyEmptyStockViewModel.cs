/*
 * Drives the observe action for an out-of-stock article: PreSet supplies the article and load
 * state, and the Observe command opens the NotifyEmptyStockPopupViewModel popup for the current
 * store. When that store is virtual, the user is first asked to pick one through a store-selection
 * popup. The command stops if the id is still virtual after that popup. The chosen store lives
 * only in this view model's field and is passed to the popup; Settings.SelectedStoreId is only
 * read.
 */
using System;
using System.Threading.Tasks;
using Flurl.Http;
using Brasavia.Mobile.App.Business.Common.Helpers;
using Brasavia.Mobile.App.Business.Common.Service.Customer;
using Brasavia.Mobile.App.Business.Common.Service.Store;
using Brasavia.Mobile.App.Common;
using Brasavia.Mobile.App.Common.Commands;
using Brasavia.Mobile.App.Common.Extensions;
using Brasavia.Mobile.App.Features.Store;
using Brasavia.Mobile.App.Features.Store.Popup;
using GalaSoft.MvvmLight;

namespace Brasavia.Mobile.App.Features.Product.Item.Controls
{
    public class NotifyEmptyStockViewModel : MinimalBaseViewModel
    {
        private readonly ICustomerService _customerService;
        private readonly IStoreService _storeService;
        private string _articleId;
        private string _articleName;
        private int _selectedStoreId;
        private TapCommand _observe;

        public NotifyEmptyStockViewModel(ICustomerService customerService, IStoreService storeService)
        {
            _customerService = customerService;
            _storeService = storeService;
        }

        public TapCommand Observe
        {
            get
            {
                // Created lazily once; a press is ignored until PreSet or Refresh has set
                // IsLoaded, while busy, or before an article id is known.
                return _observe ?? (_observe = new TapCommand(async () =>
                {
                    if (!IsLoaded)
                    {
                        return;
                    }

                    if (IsBusy)
                    {
                        return;
                    }

                    if (string.IsNullOrEmpty(_articleId))
                    {
                        return;
                    }

                    // Re-read on every press so the popup uses the store currently selected in
                    // settings, not one picked on an earlier press.
                    _selectedStoreId = Settings.SelectedStoreId;

                    // SelectStoreAsync may replace a virtual id; if it leaves the id virtual, the
                    // command returns without opening the notification popup.
                    if (StoreHelper.IsVirtualStore(_selectedStoreId))
                    {
                        await SelectStoreAsync();

                        if (StoreHelper.IsVirtualStore(_selectedStoreId))
                        {
                            return;
                        }
                    }

                    // The article name is passed without a check here; the popup's Send does
                    // nothing when it is null or empty.
                    var notifyEmptyStockPopupView =
                        new NotifyEmptyStockPopupView
                        {
                            BindingContext = new NotifyEmptyStockPopupViewModel(_customerService, _articleId,
                                _articleName, _selectedStoreId)
                        };

                    await App.AppShell.PopUp.PushAsync(notifyEmptyStockPopupView).ConfigureAwait(false);
                }, false));
            }
        }

        /// <summary>
        /// Must run before Observe can act, since without an article id the command returns; it
        /// sets IsLoaded on the calling thread, unlike Refresh.
        /// </summary>
        public void PreSet(string articleId, string articleName, bool load)
        {
            _articleId = articleId;
            _articleName = articleName;
            IsLoaded = load;
        }

        public void Refresh(bool load)
        {
            // Marshalled to the UI thread so the IsLoaded change is raised there whichever thread
            // calls Refresh.
            Dispatcher.RunOnUiThread(() =>
            {
                IsLoaded = load;
            });           
        }

        private async Task SelectStoreAsync()
        {
            SelectStorePopupV2ViewModel viewModel = new SelectStorePopupV2ViewModel(_storeService, false, false, false);

            SelectStorePopupV2 view = new SelectStorePopupV2
            {
                BindingContext = viewModel
            };

            await App.AppShell.PopUp.PushAsync(view);

            // Waits until the store popup completes its Completion task; the result's type decides
            // whether the id changes.
            object result = await viewModel.Completion.Task;

            // A bool result, like each early return below, leaves _selectedStoreId unchanged,
            // which makes Observe stop at its second virtual-store check when the id was virtual.
            if (result is bool)
            {
                return;
            }

            if (!(result is StoreViewModel storeViewModel))
            {
                return;
            }

            if (storeViewModel?.Model == null)
            {
                return;
            }

            if (_selectedStoreId == storeViewModel.Model.Id)
            {
                return;
            }

            // Only this field changes; the app-wide selected store in Settings is not updated
            // here.
            _selectedStoreId = storeViewModel.Model.Id;
        }
    }
}
