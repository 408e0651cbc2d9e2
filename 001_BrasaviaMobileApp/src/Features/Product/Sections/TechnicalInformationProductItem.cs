/*
 * Holds one technical-information entry as a name and a value, both settable strings, built on
 * PyjamasListItem.
 */
using Brasavia.Mobile.App.Common;

namespace Brasavia.Mobile.App.Features.Product.Sections
{
    public class TechnicalInformationProductItem : PyjamasListItem
    {
        public string Name
        {
            get;
            set;
        }

        public string Value
        {
            get;
            set;
        }
    }
}
