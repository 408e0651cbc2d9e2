/*
 * Builds a tappable, centred row of an icon and a label, and drives both from this control's own
 * bindable properties. The constructor binds each child to this control as its source. Setting
 * ResourceId, Text, ForegroundColor or TapCommand on the outer view therefore reaches the children
 * without any change handler. ForegroundColor feeds both the icon tint and the label's text
 * colour, so one value colours the whole button.
 */
using System.Windows.Input;
using Xamarin.Forms;

namespace Brasavia.Mobile.App.Common.Controls.Svg
{
    /// <summary>
    /// Icon followed by a text; a tap runs TapCommand.
    /// </summary>
    public class CustomSvgImageButtonWithText : ContentView
    {
        public static readonly BindableProperty ResourceIdProperty =
            BindableProperty.Create(nameof(ResourceId), typeof(string), typeof(CustomSvgImageButtonWithText));

        public static readonly BindableProperty ForegroundColorProperty =
            BindableProperty.Create(nameof(ForegroundColor), typeof(Color), typeof(CustomSvgImageButtonWithText), Color.Default);

        public static readonly BindableProperty TextProperty =
            BindableProperty.Create(nameof(Text), typeof(string), typeof(CustomSvgImageButtonWithText));

        public static readonly BindableProperty TapCommandProperty =
            BindableProperty.Create(nameof(TapCommand), typeof(ICommand), typeof(CustomSvgImageButtonWithText));

        public CustomSvgImageButtonWithText()
        {
            // The icon keeps a fixed 24 by 24 size whatever the label's font size is.
            var image = new CustomSvgImage { WidthRequest = 24, HeightRequest = 24 };
            // source: this ties each child to this control rather than to the inherited
            // BindingContext. A page can bind the outer properties to its view model while the
            // children still follow the outer values.
            image.SetBinding(CustomSvgImage.ResourceIdProperty, new Binding(nameof(ResourceId), source: this));
            image.SetBinding(CustomSvgImage.ForegroundColorProperty, new Binding(nameof(ForegroundColor), source: this));
            var label = new Label { VerticalTextAlignment = TextAlignment.Center };
            label.SetBinding(Label.TextProperty, new Binding(nameof(Text), source: this));
            label.SetBinding(Label.TextColorProperty, new Binding(nameof(ForegroundColor), source: this));
            var tap = new TapGestureRecognizer();
            // The command is bound rather than copied, so a TapCommand replaced later is the one
            // that runs.
            tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding(nameof(TapCommand), source: this));
            // The recognizer sits on the whole ContentView, so a tap on the icon, the label or the
            // space between them runs the same command.
            GestureRecognizers.Add(tap);
            // Center keeps icon and label together in the middle of whatever width the parent
            // gives.
            Content = new StackLayout { Orientation = StackOrientation.Horizontal, HorizontalOptions = LayoutOptions.Center, Children = { image, label } };
        }

        public string ResourceId { get => (string)GetValue(ResourceIdProperty); set => SetValue(ResourceIdProperty, value); }

        public Color ForegroundColor { get => (Color)GetValue(ForegroundColorProperty); set => SetValue(ForegroundColorProperty, value); }

        public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }

        public ICommand TapCommand { get => (ICommand)GetValue(TapCommandProperty); set => SetValue(TapCommandProperty, value); }
    }
}
