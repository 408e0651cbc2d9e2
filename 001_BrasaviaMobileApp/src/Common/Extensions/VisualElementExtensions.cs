/*
 * Fluent setters for an element's horizontal and vertical translation, each returning the same
 * element so calls chain.
 */
using Xamarin.Forms;

namespace Brasavia.Mobile.App.Common.Extensions
{
    public static class VisualElementExtensions
    {
        public static T TranslationX<T>(this T x, double request) where T : VisualElement
        {
            x.TranslationX = request;
            return x;
        }

        public static T TranslationY<T>(this T x, double request) where T : VisualElement
        {
            x.TranslationY = request;
            return x;
        }
    }
}
