/*
 * Shows a checkout validation-error popup on BasePopupPage with ValidationErrorPopupViewModel, and
 * declares bindable flags for which action buttons appear plus the continue button's text. Each
 * flag is a static BindableProperty with a CLR wrapper, so markup, bindings or code can set it.
 * The constructor loads the XAML and then clears every flag.
 */
using Brasavia.Mobile.App.Common.Controls.Popup;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brasavia.Mobile.App.Features.Checkout.Popup
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ValidationErrorPopup : BasePopupPage<ValidationErrorPopupViewModel>
    {
        /// <summary>
        /// Defaults to false, so a button stays off unless a caller or binding turns it on.
        /// </summary>
        public static readonly BindableProperty HasContinueButtonProperty = BindableProperty.Create(
            nameof(HasContinueButton), typeof(bool), typeof(ValidationErrorPopup), false);

        public static readonly BindableProperty HasGoBackToCartButtonProperty = BindableProperty.Create(
            nameof(HasGoBackToCartButton), typeof(bool), typeof(ValidationErrorPopup), false);

        public static readonly BindableProperty HasChangeDeliveryOptionButtonProperty =
            BindableProperty.Create(nameof(HasChangeDeliveryOptionButton), typeof(bool),
                typeof(ValidationErrorPopup), false);

        public static readonly BindableProperty HasChangeOrderLinesButtonProperty = BindableProperty.Create(
            nameof(HasChangeOrderLinesButton), typeof(bool), typeof(ValidationErrorPopup), false);

        public static readonly BindableProperty HasCancelButtonProperty = BindableProperty.Create(
            nameof(HasCancelButton), typeof(bool), typeof(ValidationErrorPopup), false);

        /// <summary>
        /// Defaults to null, so the property holds no fallback label of its own.
        /// </summary>
        public static readonly BindableProperty ContinueButtonTextProperty =
            BindableProperty.Create(nameof(ContinueButtonText), typeof(string), typeof(ValidationErrorPopup), null);

        public ValidationErrorPopup()
        {
            // Runs before the flag resets. Any flag values set in this page's own XAML are
            // therefore overwritten with false. Values set by whoever creates the popup are
            // applied after construction, so they still take effect.
            InitializeComponent();
            HasContinueButton = false;
            HasGoBackToCartButton = false;
            HasChangeDeliveryOptionButton = false;
            HasChangeOrderLinesButton = false;
            HasCancelButton = false;
        }

        /// <summary>
        /// Reads and writes go through GetValue and SetValue, so bindings and change notifications
        /// see them.
        /// </summary>
        public bool HasContinueButton
        {
            get => (bool)GetValue(HasContinueButtonProperty);
            set => SetValue(HasContinueButtonProperty, value);
        }

        public bool HasGoBackToCartButton
        {
            get => (bool)GetValue(HasGoBackToCartButtonProperty);
            set => SetValue(HasGoBackToCartButtonProperty, value);
        }

        public bool HasChangeDeliveryOptionButton
        {
            get => (bool)GetValue(HasChangeDeliveryOptionButtonProperty);
            set => SetValue(HasChangeDeliveryOptionButtonProperty, value);
        }

        public bool HasChangeOrderLinesButton
        {
            get => (bool)GetValue(HasChangeOrderLinesButtonProperty);
            set => SetValue(HasChangeOrderLinesButtonProperty, value);
        }

        public bool HasCancelButton
        {
            get => (bool)GetValue(HasCancelButtonProperty);
            set => SetValue(HasCancelButtonProperty, value);
        }

        /// <summary>
        /// Not tied to HasContinueButton in this class, so setting the text alone does not turn
        /// that flag on.
        /// </summary>
        public string ContinueButtonText
        {
            get => (string)GetValue(ContinueButtonTextProperty);
            set => SetValue(ContinueButtonTextProperty, value);
        }
    }
}
