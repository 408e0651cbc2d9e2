/*
 * A grid header for a product list whose filter area can be shown or hidden: setting ShowFilter
 * resizes two column definitions declared in the XAML, and SeparatorMargin is exposed as a
 * bindable Thickness.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brasavia.Mobile.App.Features.Find.ListHeader
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProductListHeaderControl : Grid
    {
        /// <summary>
        /// The coerce callback serves as the hook that resizes columns each time ShowFilter is set,
        /// returning the value unchanged.
        /// </summary>
        public static readonly BindableProperty ShowFilterProperty = BindableProperty.Create(nameof(ShowFilter), typeof(bool), typeof(ProductListHeaderControl), true, BindingMode.OneWay, coerceValue: ShowFilterCoerceValue);

        public static readonly BindableProperty SeparatorMarginProperty = BindableProperty.Create(nameof(SeparatorMargin), typeof(Thickness), typeof(ProductListHeaderControl), null);

        public ProductListHeaderControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Example: true gives the separator column a width of 1 and the filter column one star;
        /// false collapses both to zero width.
        /// </summary>
        private static object ShowFilterCoerceValue(BindableObject bindable, object value)
        {
            // Any other bindable gets its value back untouched.
            if (!(bindable is ProductListHeaderControl control))
            {
                return value;
            }

            if (value is bool showFilter && showFilter)
            {
                control.SeparatorColumnDefinition.Width = new GridLength(1, GridUnitType.Absolute);
                control.FilterControlColumnDefinition.Width = new GridLength(1, GridUnitType.Star);
            }
            else
            {
                control.SeparatorColumnDefinition.Width = new GridLength(0);
                control.FilterControlColumnDefinition.Width = new GridLength(0);
            }

            return value;
        }

        public bool ShowFilter
        {
            get => (bool)GetValue(ShowFilterProperty);
            set => SetValue(ShowFilterProperty, value);
        }

        public Thickness SeparatorMargin
        {
            get => (Thickness)GetValue(SeparatorMarginProperty);
            set => SetValue(SeparatorMarginProperty, value);
        }
    }
}
