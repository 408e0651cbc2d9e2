/*
 * Backs the refine popup for product lists. PreSet seeds the embedded sort view model from the
 * current filter, and when the popup is left a new filter is built only if the sort settings
 * changed. A changed filter is broadcast on the default messenger as a ProductFilterMessage;
 * otherwise the cancel callback passed to the constructor runs instead.
 */
using Brasavia.Mobile.App.Business.Common.Service.Product;
using Brasavia.Mobile.App.Common.Controls.Popup;
using Brasavia.Mobile.App.Common.Service.Localization;
using Brasavia.Mobile.App.Features.Find.Filter.Messages;
using Brasavia.Mobile.App.Features.Find.SortBy;
using GalaSoft.MvvmLight.Helpers;
using GalaSoft.MvvmLight.Messaging;
using System.Collections.Generic;
using System.Linq;

namespace Brasavia.Mobile.App.Features.Find.Filter
{
    public class FilterProductsPopupViewModel : PopUpPageBaseViewModel
    {
        WeakAction _onfilteringCancelled;

        public SortByPopupViewModel SortBy { get; }

        public FilterProductsPopupViewModel(WeakAction onfilteringCancelled)
        {
            _onfilteringCancelled = onfilteringCancelled;

            SortBy = new SortByPopupViewModel();
                 
            Title = AppResources.FilterProductsPopup_Refine;
        }

        public void PreSet(ProductListFilter value)
        {
            var sortby = value.Sort?.FirstOrDefault();
            // A null or empty sort list falls back to the recommended sort, and a null
            // availability flag counts as false.
            if (sortby == null) sortby = "SORT_RECOMMENDED";

            SortBy.PreSet(sortby, value.ShouldShowOnlyAvailableProductsForSelectedStore ?? false);          
        }

        protected override void WhenLeave()
        {
            var result = new ProductListFilter();
            var changed = false;

            //Sorting
            if (SortBy.Changed)
            {
                result.ShouldShowOnlyAvailableProductsForSelectedStore = SortBy.InStock;

                // If no item is selected, the new sort list holds a single null entry.
                var sort = SortBy.Items.FirstOrDefault(x => x.Selected)?.Id;
                result.Sort = new List<string> { sort };

                changed = true;
            }

            //Notify    
            if (!changed) _onfilteringCancelled?.Execute();
            else Messenger.Default.Send(new ProductFilterMessage(this, result));
        }
    }
}
