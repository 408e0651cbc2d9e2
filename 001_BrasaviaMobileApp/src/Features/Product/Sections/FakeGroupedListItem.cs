/*
 * A list entry that is either a header row or an article row; it counts as a header exactly when
 * Article is unset.
 */
using Brasavia.Mobile.App.Common;
using Brasavia.Mobile.App.Features.Product.Item;

namespace Brasavia.Mobile.App.Features.Product.Sections
{
    public class FakeGroupedListItem : ListItemMinimalBaseViewModel
    {
        public bool IsHeader => Article == null;
        public string Header { get; set; }
        public ArticleItemViewModel Article { get; set; }
    }
}
