/*
 * Chooses the row template for a service list item from its selection state, using two templates
 * assigned through the public properties.
 */
using Xamarin.Forms;

namespace Brasavia.Mobile.App.Features.Product.Item.Controls
{
    public class ServiceItemDataTemplateSelector : DataTemplateSelector
    {
        #region Public Properties

        public DataTemplate IsSelectedDataTemplate { get; set; }

        public DataTemplate IsNotSelectedDataTemplate { get; set; }

        #endregion Public Properties

        #region DataTemplateSelector

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            // An item that is not a ServiceItemViewModel, including null, gets no template.
            if (!(item is ServiceItemViewModel itemViewModel))
            {
                return null;
            }

            if (itemViewModel.IsSelected)
            {
                return IsSelectedDataTemplate;
            }

            return IsNotSelectedDataTemplate;
        }

        #endregion DataTemplateSelector
    }
}
