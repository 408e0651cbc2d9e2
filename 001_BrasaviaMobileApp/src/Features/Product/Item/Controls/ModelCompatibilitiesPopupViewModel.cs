/*
 * Exposes model compatibility items to a popup as a bindable observable collection, filled once
 * from the sequence given to the constructor.
 */
using System.Collections.Generic;
using Brasavia.Mobile.App.Common;
using Brasavia.Mobile.App.Common.Controls.Popup;

namespace Brasavia.Mobile.App.Features.Product.Item.Controls
{
    public class ModelCompatibilitiesPopupViewModel : PopUpPageBaseViewModel
    {
        public ModelCompatibilitiesPopupViewModel(IEnumerable<ModelCompatibilityItem> items)
        {
            Items = new ObservableRangeCollection<ModelCompatibilityItem>();
            Items.ClearAndAdd(items);
        }

        /// <summary>
        /// Get-only, so this collection instance stays fixed after construction; any later changes
        /// must go through its own methods.
        /// </summary>
        public ObservableRangeCollection<ModelCompatibilityItem> Items { get; }
    }
}
