/*
 * Chooses a Xamarin.Forms data template for each category list row from its Level, so rows at
 * different depths can look different; the four templates are assigned from outside through the
 * properties.
 */
using Xamarin.Forms;

namespace Brasavia.Mobile.App.Features.Find.Controls
{
    public class CategoryDataTemplateSelector : DataTemplateSelector
    {
        public DataTemplate Level1Template { get; set; }
        public DataTemplate Level2Template { get; set; }
        public DataTemplate Level3Template { get; set; }
        public DataTemplate Level4Template { get; set; }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            var categoryItem = item as CategoryListItemViewModel;
            if (categoryItem == null) return null;

            if (categoryItem.Level == 1) return Level1Template;
            if (categoryItem.Level == 2) return Level2Template;
            if (categoryItem.Level == 3) return Level3Template;
            // Any level other than 1, 2 or 3, such as 0 or 5, falls through to the fourth
            // template.
            return Level4Template;
        }
    }
}
