/*
 * Keeps one label inside the panel's body in step with Text and turns taps anywhere on the panel
 * into DismissCommand runs. The Text change callback is the only place that shows or hides the
 * panel.
 */
using System.Windows.Input;
using Xamarin.Forms;

namespace Brasavia.Mobile.App.Common.Controls.Panels
{
    /// <summary>
    /// Banner under the navigation bar: shown (with a fade) while Text is set, hidden when empty; a
    /// tap runs DismissCommand.
    /// </summary>
    public class TopPanel : Panel
    {
        public static readonly BindableProperty TextProperty =
            BindableProperty.Create(nameof(Text), typeof(string), typeof(TopPanel), null, propertyChanged: OnTextChanged);

        public static readonly BindableProperty DismissCommandProperty =
            BindableProperty.Create(nameof(DismissCommand), typeof(ICommand), typeof(TopPanel));

        private readonly Label _label = new Label { VerticalOptions = LayoutOptions.Center };

        public TopPanel()
        {
            Orientation = StackOrientation.Horizontal;
            VerticalOptions = LayoutOptions.Start;
            // Starts hidden because Text defaults to null and the change callback does not run for
            // the default value.
            IsVisible = false;
            BodyContent = new ContentView { Content = _label };
            _label.SetDynamicResource(StyleProperty, "NormalSizeLabelStyle");
            var tap = new TapGestureRecognizer();
            tap.Tapped += (s, e) =>
            {
                // If the command is missing, or its CanExecute(null) returns false, the tap does
                // nothing.
                if (DismissCommand?.CanExecute(null) == true)
                    DismissCommand.Execute(null);
            };
            GestureRecognizers.Add(tap);
        }

        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        public ICommand DismissCommand
        {
            get => (ICommand)GetValue(DismissCommandProperty);
            set => SetValue(DismissCommandProperty, value);
        }

        private static void OnTextChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var panel = (TopPanel)bindable;
            var text = newValue as string;
            panel._label.Text = text;
            // Null and empty text both hide the panel: setting "Saved" shows it, then setting ""
            // fades it out again, and the label keeps the empty text.
            panel.IsVisibleWithFade = !string.IsNullOrEmpty(text);
        }
    }
}
