/*
 * Fluent setters for Label line breaking and font attributes, each returning the same label for
 * chaining.
 */
using Xamarin.Forms;

namespace Brasavia.Mobile.App.Common.Extensions
{
    public static class LabelExtensions
    {
        public static T LineBreakMode<T>(this T x, LineBreakMode request) where T : Label
        {
            x.LineBreakMode = request;
            return x;
        }

        public static T FontAttributes<T>(this T x, FontAttributes request) where T : Label
        {
            x.FontAttributes = request;
            return x;
        }
    }
}
