/*
 * Extends ListItemModel with two plain settable string properties, Name and Value, and adds no
 * logic of its own.
 */
using Brasavia.Mobile.App.Common;
using Xamarin;
using Xamarin.CommunityToolkit.Markup;
using Xamarin.Forms;
using static Xamarin.CommunityToolkit.Markup.GridRowsColumns;

namespace Brasavia.Mobile.App.Features.Product.Item.Controls
{
    public class ModelCompatibilityItem : ListItemModel
    {
        /// <summary>
        /// Name and Value both stay null until a caller assigns them.
        /// </summary>
        public string Name { get; set; }
        public string Value { get; set; }
    }
}
