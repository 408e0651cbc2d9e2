/*
 * Holds an int Value shown between two buttons that decrement and increment it; MinimumValue is
 * enforced by coercion, not by the buttons.
 */
using Xamarin.Forms;

namespace Brasavia.Mobile.App.Common.Controls
{
    /// <summary>
    /// Quantity stepper: minus, value, plus. Value (two-way) never goes below MinimumValue.
    /// </summary>
    public class StepperControl : ContentView
    {
        /// <summary>
        /// Every write is coerced up to MinimumValue: with minimum 1 and Value 1, minus sets 0 and
        /// the stored value stays 1, and there is no upper limit. The binding is TwoWay by default,
        /// so the coerced value flows back to a bound source.
        /// </summary>
        public static readonly BindableProperty ValueProperty =
            BindableProperty.Create(nameof(Value), typeof(int), typeof(StepperControl), 0, BindingMode.TwoWay,
                coerceValue: (b, v) => System.Math.Max((int)v, ((StepperControl)b).MinimumValue));

        /// <summary>
        /// Raising the minimum re-coerces Value: moving the minimum from 0 to 2 while Value is 1
        /// makes Value 2.
        /// </summary>
        public static readonly BindableProperty MinimumValueProperty =
            BindableProperty.Create(nameof(MinimumValue), typeof(int), typeof(StepperControl), 0,
                propertyChanged: (b, o, n) => b.CoerceValue(ValueProperty));

        public StepperControl()
        {
            var minus = new CustomButton { ResourceId = "Icons.icon__minus.svg", Command = new Command(() => Value--) };
            var plus = new CustomButton { ResourceId = "Icons.icon__plus.svg", Command = new Command(() => Value++) };
            var label = new Label { HorizontalTextAlignment = TextAlignment.Center, VerticalTextAlignment = TextAlignment.Center };
            label.SetBinding(Label.TextProperty, new Binding(nameof(Value), source: this));
            label.SetDynamicResource(StyleProperty, "NormalSizeAndBoldLabelStyle");
            Content = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.Start,
                Children = { minus, label, plus }
            };
        }

        public int Value
        {
            get => (int)GetValue(ValueProperty);
            set => SetValue(ValueProperty, value);
        }

        public int MinimumValue
        {
            get => (int)GetValue(MinimumValueProperty);
            set => SetValue(MinimumValueProperty, value);
        }
    }
}
