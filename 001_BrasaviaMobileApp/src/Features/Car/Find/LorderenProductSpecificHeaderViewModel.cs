/*
 * Header row that comes before the car-specific products; it holds no data and its type is always
 * SpecificHeader.
 */
using Brasavia.Mobile.App.Common;

namespace Brasavia.Mobile.App.Features.Car.Find
{
    public class LorderenProductSpecificHeaderViewModel : ListItemModel, ILorderenProductListItem
    {
        public LorderenProductListItemEnum ListItemType
        {
            get
            {
                return LorderenProductListItemEnum.SpecificHeader;
            }
        }
    }
}
