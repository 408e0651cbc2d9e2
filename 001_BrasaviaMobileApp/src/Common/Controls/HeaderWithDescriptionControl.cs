/*
 * Holds a header text, a description text, a separator flag and two label styles as bindable
 * properties, so pages can set or bind them from XAML. The properties have no change callbacks and
 * only store values through GetValue and SetValue. The constructor builds the control's
 * XAML-defined content.
 */
using Xamarin.Forms;

namespace Brasavia.Mobile.App.Common.Controls
{
    public partial class HeaderWithDescriptionControl : ContentView
    {
        /// <summary>
        /// Header and Description default to null and HasSeparate to false when they are not set.
        /// </summary>
        public static readonly BindableProperty HeaderProperty = BindableProperty.Create(nameof(Header), typeof(string), typeof(HeaderWithDescriptionControl), default(string));
        public static readonly BindableProperty DescriptionProperty = BindableProperty.Create(nameof(Description), typeof(string), typeof(HeaderWithDescriptionControl), default(string));
        public static readonly BindableProperty HasSeparateProperty = BindableProperty.Create(nameof(HasSeparate), typeof(bool), typeof(HeaderWithDescriptionControl), default(bool));

        /// <summary>
        /// No default value is passed for the two style properties, so they stay null until a style
        /// is assigned.
        /// </summary>
        public static readonly BindableProperty HeaderLabelStyleProperty = BindableProperty.Create(nameof(HeaderLabelStyle), typeof(Style), typeof(HeaderWithDescriptionControl));
        public static readonly BindableProperty DescriptionLabelStyleProperty = BindableProperty.Create(nameof(DescriptionLabelStyle), typeof(Style), typeof(HeaderWithDescriptionControl));

        public Style HeaderLabelStyle
        {
            get => (Style)GetValue(HeaderLabelStyleProperty);
            set => SetValue(HeaderLabelStyleProperty, value);
        }

        public Style DescriptionLabelStyle
        {
            get => (Style)GetValue(DescriptionLabelStyleProperty);
            set => SetValue(DescriptionLabelStyleProperty, value);
        }

        public string Header
        {
            get => (string)GetValue(HeaderProperty);
            set => SetValue(HeaderProperty, value);
        }

        public string Description
        {
            get => (string)GetValue(DescriptionProperty);
            set => SetValue(DescriptionProperty, value);
        }

        public bool HasSeparate
        {
            get => (bool)GetValue(HasSeparateProperty);
            set => SetValue(HasSeparateProperty, value);
        }

        public HeaderWithDescriptionControl()
        {
            InitializeComponent();
        }
    }
}
