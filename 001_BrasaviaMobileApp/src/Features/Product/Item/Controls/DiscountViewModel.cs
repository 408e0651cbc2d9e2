/*
 * Bindable row for one quantity discount, with its price text split into two display parts.
 */
using Brasavia.Mobile.App.Common;

namespace Brasavia.Mobile.App.Features.Product.Item.Controls
{
    public class DiscountViewModel : ListItemModel
    {
        public int Quantity { get; set; }

        public string IntText { get; set; }

        public string DecimalText { get; set; }
    }
}
