/*
 * Chooses the list template for an item: those with a non-empty Services collection get
 * ItemWithServicesDataTemplate, and all others implementing the interface get ItemDataTemplate.
 */
using System.Linq;
using Brasavia.Mobile.App.Features.Product.Item.Controls;
using Xamarin.Forms;

namespace Brasavia.Mobile.App.Features.Product.Item
{
    public class ArticleItemDataTemplateSelector : DataTemplateSelector
    {
        #region Public
        public DataTemplate ItemDataTemplate { get; set; }

        public DataTemplate ItemWithServicesDataTemplate { get; set; }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            // Items that do not implement IArticleItemWithServicesViewModel get a null template.
            if (!(item is IArticleItemWithServicesViewModel i))
            {
                return null;
            }

            return i.Services != null && i.Services.Any()
                       ? ItemWithServicesDataTemplate
                       : ItemDataTemplate;
        }
        #endregion
    }
}
