/*
 * Picks one of three templates for each search result from its ItemType, so one list can show
 * products, categories and headers differently.
 */
using Xamarin.Forms;

namespace Brasavia.Mobile.App.Features.Search
{
    public class SearchResultItemTemplateSelector : DataTemplateSelector
    {
        public DataTemplate ProductTemplate { get; set; }
        public DataTemplate CategoryTemplate { get; set; }
        public DataTemplate HeaderTemplate { get; set; }
        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            var searchResultItem = item as ISearchResultItem;

            // Items that aren't ISearchResultItem, including null, get the product template
            // instead of failing.
            if (searchResultItem == null) {
                return ProductTemplate;
            }

            if (searchResultItem.ItemType == SearchResultItemType.Category) {
                return CategoryTemplate;
            }

            if (searchResultItem.ItemType == SearchResultItemType.Header)
            {
                return HeaderTemplate;
            }

            // Any ItemType other than Category or Header gets the product template.
            return ProductTemplate;
        }
    }
}
