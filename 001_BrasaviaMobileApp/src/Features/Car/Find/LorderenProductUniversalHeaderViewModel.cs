/*
 * Header row that comes before the universal products; it holds no data and its type is always
 * UniversalHeader.
 */
using Brasavia.Mobile.App.Common;

namespace Brasavia.Mobile.App.Features.Car.Find
{
    public class LorderenProductUniversalHeaderViewModel : ListItemModel, ILorderenProductListItem
    {
        public LorderenProductListItemEnum ListItemType
        {
            get
            {
                return LorderenProductListItemEnum.UniversalHeader;
            }
        }
    }
}
