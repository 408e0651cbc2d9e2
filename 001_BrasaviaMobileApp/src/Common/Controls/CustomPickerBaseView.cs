/*
 * Base for picker-style inputs that holds the bindable ItemsSource, Selected and
 * ItemDisplayPropertyName values and builds a picker bound to them. Subclasses override Input,
 * call base.Input for the bound picker, add styling, and read it once while building their layout.
 * The input field keeps the last picker created, so display-name changes and tap-to-focus reach
 * that one.
 */
using System.Collections;
using System.Collections.Generic;
using System.Reactive.Linq;
using Brasavia.Mobile.App.Common.Controls.Svg;
using Brasavia.Mobile.App.Common.Extensions;
using GalaSoft.MvvmLight.Helpers;
using Xamarin.CommunityToolkit.Markup;
using Xamarin.Forms;

namespace Brasavia.Mobile.App.Common.Controls
{
    public abstract class CustomPickerBaseView : CustomInputBaseView
    {
        /// <summary>
        /// Assigned through Assign on every Input read, and null until Input is first read.
        /// </summary>
        protected CustomPicker input;

        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(IList), typeof(CustomPickerBaseView), null, BindingMode.TwoWay);
        public static readonly BindableProperty SelectedProperty = BindableProperty.Create(nameof(Selected), typeof(object), typeof(CustomPickerBaseView), null, BindingMode.TwoWay);
        /// <summary>
        /// A null or blank name falls back to the default, so setting "" or " " gives a binding on
        /// Name. The new binding replaces the one on the current picker.
        /// </summary>
        public static readonly BindableProperty ItemDisplayPropertyNameProperty = BindableProperty.Create(
            nameof(ItemDisplayPropertyName),
            typeof(string),
            typeof(CustomPickerBaseView),
            defaultValue: "Name",
            propertyChanged: (b, o, n) =>
            {
                var s = n?.ToString();
                if (string.IsNullOrWhiteSpace(s))
                {
                    s = ItemDisplayPropertyNameProperty.DefaultValue.ToString();
                }
                ((CustomPickerBaseView)b).input.ItemDisplayBinding = new Binding(s);
            });

        /// <summary>
        /// Each read creates a new picker and reads ItemDisplayPropertyName at that moment.
        /// Selected is bound two-way, so a choice made in the picker is written back to this view.
        /// </summary>
        protected virtual CustomPicker Input => new CustomPicker
        {
            BackgroundColor = Color.Transparent,
            ItemDisplayBinding = new Binding(ItemDisplayPropertyName)
        }.Assign(out input)
        .Bind(Picker.ItemsSourceProperty, nameof(ItemsSource), source: this)
        .Bind(Picker.SelectedItemProperty, nameof(Selected), BindingMode.TwoWay, source: this);

        public IList ItemsSource
        {
            get => (IList)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        public object Selected
        {
            get => GetValue(SelectedProperty);
            set => SetValue(SelectedProperty, value);
        }

        public string ItemDisplayPropertyName
        {
            get => (string)GetValue(ItemDisplayPropertyNameProperty);
            set => SetValue(ItemDisplayPropertyNameProperty, value);
        }
    }
}
