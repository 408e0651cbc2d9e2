/*
 * Lets any View run a command on tap through the attached properties Tap and TapParameter. Setting
 * Tap from null adds one TapGestureRecognizer to the view. The handler reads the current Tap and
 * TapParameter at tap time, so later changes take effect without touching the recognizer.
 */
using System.Windows.Input;
using Xamarin.Forms;

namespace Brasavia.Mobile.App.Common.Effects
{
    /// <summary>
    /// Attached Tap command (with TapParameter) for any view: a tap on the view runs it.
    /// </summary>
    public static class TapCommandEffect
    {
        public static readonly BindableProperty TapProperty =
            BindableProperty.CreateAttached("Tap", typeof(ICommand), typeof(TapCommandEffect), null, propertyChanged: OnTapChanged);

        public static readonly BindableProperty TapParameterProperty =
            BindableProperty.CreateAttached("TapParameter", typeof(object), typeof(TapCommandEffect), null);

        public static ICommand GetTap(BindableObject view) => (ICommand)view.GetValue(TapProperty);

        public static void SetTap(BindableObject view, ICommand value) => view.SetValue(TapProperty, value);

        public static object GetTapParameter(BindableObject view) => view.GetValue(TapParameterProperty);

        public static void SetTapParameter(BindableObject view, object value) => view.SetValue(TapParameterProperty, value);

        private static void OnTapChanged(BindableObject bindable, object oldValue, object newValue)
        {
            // A recognizer is added only when the previous value was null, so replacing one
            // command with another does not add a second handler.
            if (!(bindable is View view) || oldValue != null)
                return;

            var tap = new TapGestureRecognizer();
            tap.Tapped += (s, e) =>
            {
                // Both values are read on each tap. A null command, or a CanExecute of false for
                // the current parameter, makes the tap do nothing.
                var command = GetTap(view);
                var parameter = GetTapParameter(view);
                if (command?.CanExecute(parameter) == true)
                    command.Execute(parameter);
            };
            view.GestureRecognizers.Add(tap);
        }
    }
}
