/*
 * Chooses a product-list template from two inputs: the running platform and the item's
 * ListItemType. Items are first cast to ILorderenProductListItem, then Device.RuntimePlatform
 * picks the Android set or the iOS-named set, and ListItemType picks among the item, specific
 * header and universal header templates within that set.
 */
using Xamarin.Forms;

namespace Brasavia.Mobile.App.Features.Car.Find.Controls
{
    public class CarPartProductItemPlatformSpecificDataTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// There are three templates per platform, and any one left unassigned makes selection
        /// return null for its case.
        /// </summary>
        public DataTemplate AndroidItemDataTemplate { get; set; }
        public DataTemplate AndroidSpecificHeaderDataTemplate { get; set; }
        public DataTemplate AndroidUniversalHeaderDataTemplate { get; set; }
        public DataTemplate iOSItemDataTemplate { get; set; }
        public DataTemplate iOSSpecificHeaderDataTemplate { get; set; }
        public DataTemplate iOSUniversalHeaderDataTemplate { get; set; }
 

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            // Items that do not implement ILorderenProductListItem get no template.
            ILorderenProductListItem lorderenProductListItem = item as ILorderenProductListItem;
            if(lorderenProductListItem == null)
                return null;
            // Every platform other than Android, not only iOS, takes the else branch and gets the
            // iOS-named templates.
            if(Device.RuntimePlatform == Device.Android)
            {
                if (lorderenProductListItem.ListItemType == LorderenProductListItemEnum.Item)
                    return AndroidItemDataTemplate;
                else if (lorderenProductListItem.ListItemType == LorderenProductListItemEnum.SpecificHeader)
                    return AndroidSpecificHeaderDataTemplate;
                else if (lorderenProductListItem.ListItemType == LorderenProductListItemEnum.UniversalHeader)
                    return AndroidUniversalHeaderDataTemplate;
            }
            else
            {
                if (lorderenProductListItem.ListItemType == LorderenProductListItemEnum.Item)
                    return iOSItemDataTemplate;
                else if (lorderenProductListItem.ListItemType == LorderenProductListItemEnum.SpecificHeader)
                    return iOSSpecificHeaderDataTemplate;
                else if (lorderenProductListItem.ListItemType == LorderenProductListItemEnum.UniversalHeader)
                    return iOSUniversalHeaderDataTemplate;
            }
            // Reached when ListItemType matches none of the three handled values, so such items
            // get no template.
            return null;
        }
    }
}
