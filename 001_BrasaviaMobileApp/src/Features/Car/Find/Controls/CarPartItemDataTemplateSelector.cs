/*
 * Picks the template for each entry of a car-parts list by testing the entry's runtime type
 * against five view-model types and returning the DataTemplate property paired with the first
 * match; entries of any other type get null.
 */
using Xamarin.Forms;
using Brasavia.Mobile.App.Features.Car.Find.Models;

namespace Brasavia.Mobile.App.Features.Car.Find.Controls
{
    public class CarPartItemDataTemplateSelector : DataTemplateSelector
    {
        public DataTemplate HeaderTemplate { get; set; }
        public DataTemplate ButtonTemplate { get; set; }
        public DataTemplate TopCategoryTemplate { get; set; }
        public DataTemplate TopServiceCategoryTemplate { get; set; }
        public DataTemplate CategoryTemplate { get; set; }

       
        /// <summary>
        /// Checks run in order and the first match wins, so a subclass of an earlier-tested type
        /// would receive that earlier template.
        /// </summary>
        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            if (item is CarPartsListHeaderViewModel)
                return HeaderTemplate;
            else if(item is CarPartsCategoryViewModel)
                return TopCategoryTemplate;
            else if(item is CarPartsCategoryItemViewModel)
                return CategoryTemplate;
            else if(item is CarPartsButtonViewModel)
                return ButtonTemplate;
            else if (item is CarPartsServiceCategoryViewModel)
                return TopServiceCategoryTemplate;
            else
                return null;
        }
    }
}
