/*
 * Pairs a label that stretches with a switch, and exposes the switch state as the bindable
 * IsToggled. The inner switch binds two-way to this control, and IsToggledProperty defaults to
 * two-way as well. A user's flip therefore travels from the switch to IsToggled and on to the
 * consumer's bound property, and a change in the model travels back the same way.
 */
using Xamarin.Forms;

namespace Brasavia.Mobile.App.Common.Controls
{
    /// <summary>
    /// A label followed by a switch; IsToggled is two-way.
    /// </summary>
    public class SwitchWithTextControl : ContentView
    {
        /// <summary>
        /// TwoWay as the default mode means that a consumer binding made without an explicit mode
        /// still writes the user's choice back to its source.
        /// </summary>
        public static readonly BindableProperty IsToggledProperty =
            BindableProperty.Create(nameof(IsToggled), typeof(bool), typeof(SwitchWithTextControl), false, BindingMode.TwoWay);

        public static readonly BindableProperty TextProperty =
            BindableProperty.Create(nameof(Text), typeof(string), typeof(SwitchWithTextControl));

        public static readonly BindableProperty LabelStyleProperty =
            BindableProperty.Create(nameof(LabelStyle), typeof(Style), typeof(SwitchWithTextControl));

        public SwitchWithTextControl()
        {
            // FillAndExpand lets the label take the remaining width, which pushes the switch to
            // the far end of the row.
            var label = new Label { HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.Center };
            label.SetBinding(Label.TextProperty, new Binding(nameof(Text), source: this));
            // StyleProperty is the inherited style property, bound here on the inner label, so
            // LabelStyle styles only the label and not this control.
            label.SetBinding(StyleProperty, new Binding(nameof(LabelStyle), source: this));
            var toggle = new Switch { VerticalOptions = LayoutOptions.Center };
            // An explicit TwoWay on this inner binding lets a flip of the switch write back into
            // IsToggled.
            toggle.SetBinding(Switch.IsToggledProperty, new Binding(nameof(IsToggled), BindingMode.TwoWay, source: this));
            Content = new StackLayout { Orientation = StackOrientation.Horizontal, Children = { label, toggle } };
        }

        public bool IsToggled
        {
            get => (bool)GetValue(IsToggledProperty);
            set => SetValue(IsToggledProperty, value);
        }

        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        public Style LabelStyle
        {
            get => (Style)GetValue(LabelStyleProperty);
            set => SetValue(LabelStyleProperty, value);
        }
    }
}
