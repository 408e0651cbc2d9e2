/*
 * Plain name and value pair used as one row in the attribute lists.
 */
using Brasavia.Mobile.App.Common;

namespace Brasavia.Mobile.App.Features.Car.Product
{
    public class AttributesListItemViewModel : PyjamasListItem
    {
        public string Name { get; set; }

        public string Value { get; set; }
    }
}
