/*
 * Defines attached bindable properties so any BindableObject can carry badge text, text color and
 * background color. Each is read and written through a static Get/Set pair, and unset values fall
 * back to an empty string, white and Color.Default.
 */
using Xamarin.Forms;

namespace Brasavia.Mobile.App.Features.AppShell
{
	public class Badge
	{
		public static readonly BindableProperty TextProperty =
			BindableProperty.CreateAttached ("Text", typeof(string), typeof(Badge), string.Empty);

		public static string GetText(BindableObject target) {
			// The cast relies on the property being registered with type string.
			return (string)target.GetValue(Badge.TextProperty);
		}

		public static void SetText(BindableObject view, string value) {
			view.SetValue(TextProperty, value);
		}
        public static readonly BindableProperty TextColorProperty =
           BindableProperty.CreateAttached("TextColor", typeof(Color), typeof(Badge), Color.White);

        public static Color GetTextColor(BindableObject target)
        {
            return (Color)target.GetValue(Badge.TextColorProperty);
        }

        public static void SetTextColor(BindableObject view, Color value)
        {
            view.SetValue(TextColorProperty, value);
        }

        public static readonly BindableProperty BackgroundColorProperty =
           BindableProperty.CreateAttached("BackgroundColor", typeof(Color), typeof(Badge), Color.Default);

        public static Color GetBackgroundColor(BindableObject target)
        {
            return (Color)target.GetValue(Badge.BackgroundColorProperty);
        }

        public static void SetBackgroundColor(BindableObject view, Color value)
        {
            view.SetValue(BackgroundColorProperty, value);
        }
    }
}
