/*
 * A Frame-based control that exposes a label text, a tap command and a foreground colour as
 * bindable properties, so XAML can bind and restyle it; the constructor loads its compiled XAML
 * layout.
 */
using System.Windows.Input;
using Brasavia.Mobile.App.Styles;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brasavia.Mobile.App.Common.Controls.Svg
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CustomSvgImageButtonForBottom : Frame
    {
        /// <summary>
        /// Defaults to an empty string rather than null, and binds two-way so a value set on the
        /// control flows back to its source.
        /// </summary>
        public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(CustomSvgImageButtonForBottom), string.Empty, BindingMode.TwoWay);
        /// <summary>
        /// Defaults to null, so no command exists until one is bound or assigned.
        /// </summary>
        public static readonly BindableProperty TapCommandProperty = BindableProperty.Create(nameof(TapCommand), typeof(ICommand), typeof(CustomSvgImageButtonForBottom), null, BindingMode.TwoWay);
        /// <summary>
        /// Defaults to StyleHelper.BrasaviaWhiteColor when no colour is supplied.
        /// </summary>
        public static readonly BindableProperty ForegroundColorProperty = BindableProperty.Create(nameof(ForegroundColor), typeof(Color), typeof(CustomSvgImageButtonForBottom), StyleHelper.BrasaviaWhiteColor, BindingMode.TwoWay);

        public string Text
        {
            set => SetValue(TextProperty, value);
            get => (string)GetValue(TextProperty);
        }

        public ICommand TapCommand
        {
            set => SetValue(TapCommandProperty, value);
            get => (ICommand)GetValue(TapCommandProperty);
        }

        public Color ForegroundColor
        {
            set => SetValue(ForegroundColorProperty, value);
            get => (Color)GetValue(ForegroundColorProperty);
        }

        public CustomSvgImageButtonForBottom()
        {
            // Builds the children declared in the XAML.
            InitializeComponent();
        }
    }
}
