/*
 * Shows a price from a PriceControlViewModel, with an optional previous price and a list of
 * discounts, and has bindable flags that hide each part. Data comes in only through the binding
 * context. When it changes to a PriceControlViewModel, the texts, colours and visibility are set
 * once. Changing a Hide flag later has no callback, so nothing redraws until the binding context
 * changes again. AlignRight moves the three price blocks to the end edge through its coerce
 * callback.
 */
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brasavia.Mobile.App.Features.Product.Item.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PriceControl : StackLayout
    {
        Color _priceDefaultColor;
        Color _priceReducedColor;

        public PriceControl()
        {
            // Both colours are read before InitializeComponent, so they are set before
            // OnBindingContextChanged can use them.
            _priceDefaultColor = global::Brasavia.Mobile.App.Styles.StyleHelper.PrimaryTextColor;
            _priceReducedColor = global::Brasavia.Mobile.App.Styles.StyleHelper.BrasaviaPriceReducedColor;

            InitializeComponent();
        }

        public static readonly BindableProperty HideReducedPriceProperty =
            BindableProperty.Create(nameof(HideReducedPrice), typeof(bool), typeof(PriceControl), false);

        public bool HideReducedPrice
        {
            get { return (bool)GetValue(HideReducedPriceProperty); }
            set { SetValue(HideReducedPriceProperty, value); }
        }

        public static readonly BindableProperty HidePreviousPriceProperty =
            BindableProperty.Create(nameof(HidePreviousPrice), typeof(bool), typeof(PriceControl), false);

        public bool HidePreviousPrice
        {
            get { return (bool)GetValue(HidePreviousPriceProperty); }
            set { SetValue(HidePreviousPriceProperty, value); }
        }

        public static readonly BindableProperty HideDiscountPriceProperty =
            BindableProperty.Create(nameof(HideDiscountPrice), typeof(bool), typeof(PriceControl), false);

        public bool HideDiscountPrice
        {
            get { return (bool)GetValue(HideDiscountPriceProperty); }
            set { SetValue(HideDiscountPriceProperty, value); }
        }

        public static readonly BindableProperty AlignRightProperty =
            BindableProperty.Create(nameof(AlignRight), typeof(bool), typeof(PriceControl), false, coerceValue: AlignRightCoerceValue);

        public bool AlignRight
        {
            get { return (bool)GetValue(AlignRightProperty); }
            set { SetValue(AlignRightProperty, value); }
        }
        /// <summary>
        /// The coerce step is used only for its side effect. True sets End on the three blocks,
        /// false leaves their current alignment as it is, and the value is returned unchanged.
        /// </summary>
        static object AlignRightCoerceValue(BindableObject bindable, object value)
        {
            if (bindable is PriceControl thisControl && value is bool asRight && asRight)
            {
                thisControl.PriceInstance.HorizontalOptions = LayoutOptions.End;

                thisControl.PreviousPriceInstance.HorizontalOptions = LayoutOptions.End;

                thisControl.DiscountPriceInstance.HorizontalOptions = LayoutOptions.End;
            }

            return value;
        }
        protected override void OnBindingContextChanged()
        {
            // Any other context, null included, leaves every label as it was.
            if (!(BindingContext is PriceControlViewModel viewModel))
            {
                return;
            }

            FromTextLabel.IsVisible = viewModel.ShowFromText;

            var hasPrevious = viewModel.HasPreviousPrice;

            PriceIntInstance.Text = viewModel.IntText;
            PriceDecimalInstance.Text = viewModel.DecimalText;

            // Example: IsReducedPrice true with HideReducedPrice true gives the default colour.
            if (viewModel.IsReducedPrice && !HideReducedPrice)
            {
                PriceIntInstance.TextColor = _priceReducedColor;
                PriceDecimalInstance.TextColor = _priceReducedColor;
            }
            else
            {
                PriceIntInstance.TextColor = _priceDefaultColor;
                PriceDecimalInstance.TextColor = _priceDefaultColor;
            }

            PreviousPriceInstance.IsVisible = !HidePreviousPrice && hasPrevious;

            // The previous texts are filled even when HidePreviousPrice hides the block.
            if (hasPrevious)
            {
                PreviousPriceIntInstance.Text = viewModel.PreviousIntText;
                PreviousPriceDecimalInstance.Text = viewModel.PreviousDecimalText;
            }

            // A null or empty Discounts counts as none. ItemsSource is set only for a non-empty
            // list, so an earlier list stays attached but hidden.
            var hasDiscounts = viewModel.Discounts != null && viewModel.Discounts.Any();

            DiscountPriceInstance.IsVisible = !HideDiscountPrice && hasDiscounts;

            if (hasDiscounts)
            {
                BindableLayout.SetItemsSource(DiscountPriceInstance, viewModel.Discounts);
            }

            // The base call comes after every label has been updated.
            base.OnBindingContextChanged();
        }
    }
}
