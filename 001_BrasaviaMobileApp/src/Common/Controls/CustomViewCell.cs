/*
 * A ViewCell carrying three bindable appearance settings: a background for selected items, a
 * background for items, and a flag to hide selection. Both colours default to Color.Default and
 * the flag defaults to false. The class itself only stores these values.
 */
using Xamarin.Forms;

namespace Brasavia.Mobile.App.Common.Controls
{
    public class CustomViewCell : ViewCell
    {
        /// <summary>
        /// With Color.Default as the default, no explicit colour is set unless a binding or setter
        /// supplies one.
        /// </summary>
        public static readonly BindableProperty SelectedItemBackgroundColorProperty = BindableProperty.Create(nameof(SelectedItemBackgroundColor), typeof(Color), typeof(CustomViewCell), Color.Default);
        public static readonly BindableProperty ItemBackgroundColorProperty = BindableProperty.Create(nameof(ItemBackgroundColor), typeof(Color), typeof(CustomViewCell), Color.Default);
        public static readonly BindableProperty HideSelectionProperty = BindableProperty.Create(nameof(HideSelection), typeof(bool), typeof(CustomViewCell), false);

        public Color SelectedItemBackgroundColor
        {
            get => (Color)GetValue(SelectedItemBackgroundColorProperty);
            set => SetValue(SelectedItemBackgroundColorProperty, value);
        }

        public Color ItemBackgroundColor
        {
            get => (Color)GetValue(ItemBackgroundColorProperty);
            set => SetValue(ItemBackgroundColorProperty, value);
        }

        public bool HideSelection
        {
            get => (bool)GetValue(HideSelectionProperty);
            set => SetValue(HideSelectionProperty, value);
        }
    }
}
