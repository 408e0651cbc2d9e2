/*
 * Walks up the element tree to the nearest element of the requested type.
 */
using Xamarin.Forms;

namespace Brasavia.Mobile.App.Common.Extensions
{
    public static class ElementExtensions
    {
        public static T GetParent<T>(this Element element) where T : Element
        {
            // The element itself is tested first, so it can be its own match, and null comes back
            // when no ancestor matches.
            if (element is T parent) return parent;

            if (element.Parent != null)
            {
                return GetParent<T>(element.Parent);
            }

            return default;
        }
    }
}
