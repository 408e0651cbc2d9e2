/*
 * Adds a bindable true/false flag, false by default, to the standard Label; the class only stores
 * the value, so any effect comes from code that reads it.
 */
using Xamarin.Forms;

namespace Brasavia.Mobile.App.Common.Controls
{
    public class CustomLabel: Label
    {
        public static readonly BindableProperty AdjustFontSizeProperty = BindableProperty.Create(
            propertyName: nameof(AdjustFontSize),
            returnType: typeof(bool),
            declaringType: typeof(CustomLabel),
            defaultValue: false);

        /// <summary>
        /// Wraps the bindable property so that bindings and styles share the same stored value.
        /// </summary>
        public bool AdjustFontSize
        {
            get { return (bool)GetValue(AdjustFontSizeProperty); }
            set { SetValue(AdjustFontSizeProperty, value); }
        }
    }
}
