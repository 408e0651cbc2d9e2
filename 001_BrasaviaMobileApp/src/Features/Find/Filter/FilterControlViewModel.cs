/*
 * Holds the product list filter behind a popup picker, starting with a recommended sort. While
 * entered, it listens for filter messages and passes each message's value to the base class's
 * change handling. When picked, it opens a filter popup preset with the current filter. Enter and
 * leave must be paired so the message subscription is removed.
 */
using System.Collections.Generic;
using Brasavia.Mobile.App.Business.Common.Service.Product;
using Brasavia.Mobile.App.Common;
using Brasavia.Mobile.App.Common.Controls;
using Brasavia.Mobile.App.Common.Controls.Popup;
using Brasavia.Mobile.App.Features.Find.Filter.Messages;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Helpers;
using GalaSoft.MvvmLight.Messaging;

namespace Brasavia.Mobile.App.Features.Find.Filter
{
    public class FilterControlViewModel : BasePopupPickerViewModel<ProductListFilter>
    {
        private WeakAction _onfiltering;
        private WeakAction _onFilteringCancelled;
        /// <summary>
        /// onFiltering runs just before the popup is pushed; onFilteringCancelled goes to the
        /// popup's view model instead.
        /// </summary>
        public FilterControlViewModel(WeakAction onFiltering, WeakAction onFilteringCancelled)
        {
            _onfiltering = onFiltering;
            _onFilteringCancelled = onFilteringCancelled;
            Value = new ProductListFilter
            {
                Sort = new List<string> { "SORT_RECOMMENDED" }
            };
        }

        /// <summary>
        /// Swaps in an empty filter on the UI thread, so after this the filter has no sort, unlike
        /// the constructor's default.
        /// </summary>
        public void Reset(ProductListFilter filter)
        {
            Dispatcher.RunOnUiThread(() =>
            {
               Value = new ProductListFilter();
            });
        }

        protected override void WhenEnterInternal(bool returning)
        {
            // The subscription is keyed on this instance, so the Unregister in WhenLeaveInternal
            // removes exactly this registration.
            Messenger.Default.Register<ProductFilterMessage>(this, x => WhenValueChangeInternal(x.Value));
        }

        protected override void WhenLeaveInternal()
        {
            Messenger.Default.Unregister<ProductFilterMessage>(this);
        }

        protected override System.Threading.Tasks.Task WhenSelectedInternalAsync()
        {
            // The popup's view model is preset with the current filter before the popup is shown.
            var vm = new FilterProductsPopupViewModel(_onFilteringCancelled);
            vm.PreSet(Value);
            var p = new FilterProductsPopup
            {
                BindingContext = vm
            };
            _onfiltering?.Execute();
            return App.AppShell.PopUp.PushAsync(p);
        }
    }
}
