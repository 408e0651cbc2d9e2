using Xamarin.Forms;

namespace Brasavia.Mobile.App.Common.Controls
{
    /// <summary>
    /// A list row with a text between a leading and a trailing icon.
    /// </summary>
    public class ViewCellWithIcons : ViewCell
    {
        public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(ViewCellWithIcons));

        public ViewCellWithIcons()
        {
            var label = new Label { VerticalOptions = LayoutOptions.Center, Margin = new Thickness(16, 12) };
            label.SetBinding(Label.TextProperty, new Binding(nameof(Text), source: this));
            View = label;
        }

        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }
    }
}
