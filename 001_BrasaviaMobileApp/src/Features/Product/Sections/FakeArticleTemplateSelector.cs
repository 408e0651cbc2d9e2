/*
 * Picks the row template for FakeGroupedListItem entries: header rows get HeaderTemplate and
 * article rows get ArticleTemplate.
 */
using Xamarin.Forms;

namespace Brasavia.Mobile.App.Features.Product.Sections
{
    public class FakeArticleTemplateSelector : DataTemplateSelector
    {
        public DataTemplate HeaderTemplate { get; set; }
        public DataTemplate ArticleTemplate { get; set; }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            var msgVm = item as FakeGroupedListItem;
            // Items of any other type get no template.
            if (msgVm == null)
                return null;

            return msgVm.IsHeader ? HeaderTemplate : ArticleTemplate;
        }
    }
}
