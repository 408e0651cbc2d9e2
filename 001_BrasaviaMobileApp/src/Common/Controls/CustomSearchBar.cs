/*
 * A SearchBar subclass whose only member is an empty constructor.
 */
using Brasavia.Mobile.App.Common.Extensions;
using Xamarin.Forms;

namespace Brasavia.Mobile.App.Common.Controls
{
    public class CustomSearchBar : SearchBar
    {
        public CustomSearchBar()
        {
        }
    }
}
