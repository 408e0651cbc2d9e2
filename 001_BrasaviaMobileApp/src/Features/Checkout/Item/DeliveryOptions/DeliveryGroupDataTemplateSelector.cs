/*
 * Picks the view template for a delivery group from its identifier.
 */
using Xamarin.Forms;

namespace Brasavia.Mobile.App.Features.Checkout.Item.DeliveryOptions
{
    public class DeliveryGroupDataTemplateSelector : DataTemplateSelector
    {
        public DataTemplate PayAndCollect { get; set; }
        public DataTemplate BrasaviaHomeDelivery { get; set; }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            // Any item that is not a DeliveryGroupViewModel, and any identifier other than the two
            // listed, yields a null template.
            return item is DeliveryGroupViewModel type
                ? type.Identifier switch
                {
                    "PAY_AND_COLLECT" => PayAndCollect,
                    "BRASAVIA_HOME_DELIVERY" => BrasaviaHomeDelivery,
                    _ => null
                }
                : null;
        }
    }
}
