/*
 * List item model that also carries a settable background color for each item.
 */
using Xamarin.Forms;

namespace Brasavia.Mobile.App.Common
{
    public abstract class PyjamasListItem : ListItemModel, IPyjamasListItem
    {
        /// <inheritdoc />
        public Color BackgroundColor { get; set; }
    }
}
