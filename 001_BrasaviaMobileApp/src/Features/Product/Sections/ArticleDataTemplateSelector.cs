/*
 * Chooses a cell template for each list item, using the IsHeader flag of FakeGroupedListItem
 * entries to pick the header or the item template.
 */
using Xamarin.Forms;

namespace Brasavia.Mobile.App.Features.Product.Sections
{
    public class ArticleDataTemplateSelector : DataTemplateSelector
    {
        public DataTemplate ArticleHeaderDataTemplate { get; set; }
        public DataTemplate ArticleItemDataTemplate { get; set; }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            if (item is FakeGroupedListItem fg)
            {
                if (fg.IsHeader)
                {
                    return ArticleHeaderDataTemplate;
                }

                return ArticleItemDataTemplate;
            }

            // Any other item type, including null, gets no template.
            return null;
        }
    }
}
