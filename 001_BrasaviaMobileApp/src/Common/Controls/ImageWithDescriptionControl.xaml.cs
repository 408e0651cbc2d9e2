/*
 * A StackLayout subclass that exposes an image string, a description string and a style for each
 * as bindable properties, so pages can set or bind them from XAML. Each CLR property only forwards
 * to GetValue or SetValue on its static BindableProperty, and the constructor loads the compiled
 * XAML part.
 */
using Lottie.Forms;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brasavia.Mobile.App.Common.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ImageWithDescriptionControl : StackLayout
    {
        /// <summary>
        /// The default is an empty string, and the TwoWay default mode means bindings without an
        /// explicit mode also push changes back to their source.
        /// </summary>
        public static readonly BindableProperty ImageProperty = BindableProperty.Create("Image",
            typeof(string),
            typeof(ImageWithDescriptionControl),
            string.Empty,
            BindingMode.TwoWay);

        /// <summary>
        /// Both style properties default to null, meaning no style is supplied unless one is set.
        /// </summary>
        public static readonly BindableProperty ImageStyleProperty = BindableProperty.Create("ImageStyle",
            typeof(Style),
            typeof(ImageWithDescriptionControl),
            null,
            BindingMode.TwoWay);

        public static readonly BindableProperty DescriptionProperty = BindableProperty.Create("Description",
            typeof(string),
            typeof(ImageWithDescriptionControl),
            string.Empty,
            BindingMode.TwoWay);

        public static readonly BindableProperty DescriptionLabelStyleProperty = BindableProperty.Create("DescriptionLabelStyle",
            typeof(Style),
            typeof(ImageWithDescriptionControl),
            null,
            BindingMode.TwoWay);

        /// <summary>
        /// InitializeComponent must run first so the XAML-defined content exists before anything
        /// uses it.
        /// </summary>
        public ImageWithDescriptionControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Keep these accessors free of extra logic, because bindings and styles set values through
        /// SetValue directly and bypass the setter.
        /// </summary>
        public string Image
        {
            get
            {
                return (string)GetValue(ImageProperty);
            }
            set
            {
                SetValue(ImageProperty, value);
            }
        }

        public Style ImageStyle
        {
            get
            {
                return (Style)GetValue(ImageStyleProperty);
            }
            set
            {
                SetValue(ImageStyleProperty, value);
            }
        }

        public string Description
        {
            get
            {
                return (string)GetValue(DescriptionProperty);
            }
            set
            {
                SetValue(DescriptionProperty, value);
            }
        }

        public Style DescriptionLabelStyle
        {
            get
            {
                return (Style)GetValue(DescriptionLabelStyleProperty);
            }
            set
            {
                SetValue(DescriptionLabelStyleProperty, value);
            }
        }
    }
}
