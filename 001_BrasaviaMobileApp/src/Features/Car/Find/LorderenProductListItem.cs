/*
 * Tags each list item as an item, a specific header or a universal header, so list rows of these
 * kinds can be told apart.
 */
using Brasavia.Mobile.App.Business.Common.Service.Lorderen;
using Brasavia.Mobile.App.Common;
using Xamarin.Forms;

namespace Brasavia.Mobile.App.Features.Car.Find
{
    public enum LorderenProductListItemEnum
    {
        Item, SpecificHeader, UniversalHeader
    }

    public interface ILorderenProductListItem : IListItem
    {
        LorderenProductListItemEnum ListItemType { get; }
    }
}
