/*
 * A layout that shows a bindable Title string in a label defined in its XAML. Setting Title runs a
 * coerce callback that copies the string into that label.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;

namespace Brasavia.Mobile.App.Common.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]

    public partial class SubHeaderSection : StackLayout
    {
        /// <summary>
        /// No propertyChanged handler is registered, so the coerce callback is the only place where
        /// the label is updated.
        /// </summary>
        public static readonly BindableProperty TitleProperty = BindableProperty.Create(
                                                                nameof(Title),
                                                                typeof(string),
                                                                typeof(SubHeaderSection),
                                                                defaultValue: null,
                                                                BindingMode.OneWay,
                                                                propertyChanged: null,
                                                                coerceValue: TitleCoerceValue);


        public SubHeaderSection()
        {
            // Builds the XAML tree, which creates TitleLabel, the label the coerce callback writes
            // to.
            InitializeComponent();
        }

        public string Title
        {
            get => (string)GetValue(TitleProperty);
            set => SetValue(TitleProperty, value);
        }

        static object TitleCoerceValue(BindableObject bindableObject, object value)
        {
            // A null or non-string value skips the label update, so setting Title to null leaves
            // the old text showing even though the property becomes null.
            if (bindableObject is SubHeaderSection && value is string)
            {
                ((SubHeaderSection)bindableObject).TitleLabel.Text = value.ToString();
            }

            // The value is returned as given, so coercion never changes what Title stores.
            return value;
        }
    }
}
