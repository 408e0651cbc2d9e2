/*
 * Recent search kinds; the values start at 1, so zero has no name.
 */
using Xamarin.Forms;

namespace Brasavia.Mobile.App.Features.Search.Model
{
    public enum RecentSearchType
    {
        Search = 1,
        Car = 2
    }
}
