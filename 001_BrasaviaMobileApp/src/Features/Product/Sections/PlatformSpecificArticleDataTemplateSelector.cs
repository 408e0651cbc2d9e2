/*
 * Chooses a cell template for each list item as the plain article selector does, but keeps a
 * separate header and item template pair per platform, chosen from the runtime platform.
 */
using Xamarin.Forms;

namespace Brasavia.Mobile.App.Features.Product.Sections
{
    public class PlatformSpecificArticleDataTemplateSelector : DataTemplateSelector
    {
        public DataTemplate AndroidArticleHeaderDataTemplate { get; set; }
        public DataTemplate AndroidArticleItemDataTemplate { get; set; }
        public DataTemplate iOSArticleHeaderDataTemplate { get; set; }
        public DataTemplate iOSArticleItemDataTemplate { get; set; }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            if (item is FakeGroupedListItem fg)
            {

                // Only Android uses the Android pair; every other runtime platform, not just iOS,
                // goes to the else branch and gets the iOS templates.
                if (Device.RuntimePlatform == Device.Android)
                {
                    if (fg.IsHeader)
                    {
                        return AndroidArticleHeaderDataTemplate;
                    }

                    return AndroidArticleItemDataTemplate;
                }
                else
                {
                    if (fg.IsHeader)
                    {
                        return iOSArticleHeaderDataTemplate;
                    }

                    return iOSArticleItemDataTemplate;
                }
            }

            // Items that are not FakeGroupedListItem, including null, get no template.
            return null;
        }
    }
}
