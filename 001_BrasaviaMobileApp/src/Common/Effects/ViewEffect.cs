using Xamarin.Forms;

namespace Brasavia.Mobile.App.Common.Effects
{
    /// <summary>
    /// Attached TouchFeedbackColor: the colour a view flashes when touched (drawn by the platform).
    /// </summary>
    public static class ViewEffect
    {
        public static readonly BindableProperty TouchFeedbackColorProperty =
            BindableProperty.CreateAttached("TouchFeedbackColor", typeof(Color), typeof(ViewEffect), Color.Default);

        public static Color GetTouchFeedbackColor(BindableObject view) => (Color)view.GetValue(TouchFeedbackColorProperty);

        public static void SetTouchFeedbackColor(BindableObject view, Color value) => view.SetValue(TouchFeedbackColorProperty, value);
    }
}
