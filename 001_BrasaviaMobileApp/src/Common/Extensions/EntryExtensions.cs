/*
 * Fluent setters for Entry fields: each assigns one property and returns the same entry, typed as
 * the caller's subclass, so calls can be chained.
 */
using Xamarin.Forms;

namespace Brasavia.Mobile.App.Common.Extensions
{
    public static class EntryExtensions
    {
        /// <summary>
        /// This centres the text inside the entry, not the entry within its layout.
        /// </summary>
        public static T TextCenterHorizontal<T>(this T x) where T : Entry
        {
            x.HorizontalTextAlignment = TextAlignment.Center;
            return x;
        }

        public static T TextCenterVertical<T>(this T x) where T : Entry
        {
            x.VerticalTextAlignment = TextAlignment.Center;
            return x;
        }

        public static T Keyboard<T>(this T x, KeyboardFlags request) where T : Entry
        {
            // A new Keyboard is built from the flags on every call, replacing whatever keyboard
            // was set before.
            x.Keyboard = Xamarin.Forms.Keyboard.Create(request);
            return x;
        }

        public static T ReturnType<T>(this T x, ReturnType request) where T : Entry
        {
            x.ReturnType = request;
            return x;
        }

        public static T SpellCheckEnabled<T>(this T x, bool request) where T : Entry
        {
            x.IsSpellCheckEnabled = request;
            return x;
        }

        public static T TextPredictionEnabled<T>(this T x, bool request) where T : Entry
        {
            x.IsTextPredictionEnabled = request;
            return x;
        }

        public static T Placeholder<T>(this T x, string request) where T : Entry
        {
            x.Placeholder = request;
            return x;
        }

        /// <summary>
        /// Sets the transform on the entry and returns it, like the other setters.
        /// </summary>
        public static T TextTransform<T>(this T x, TextTransform request) where T : Entry
        {
            x.TextTransform = request;
            return x;
        }
    }
}
