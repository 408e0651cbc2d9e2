/*
 * Popup page code-behind, typed to LimitationPopupViewModel, that exposes a bindable
 * HasCancelButton flag backed by a static BindableProperty.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brasavia.Mobile.App.Features.Checkout.Popup
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LimitationPopup : Brasavia.Mobile.App.Common.Controls.Popup.BasePopupPage<LimitationPopupViewModel>
    {
        public static readonly BindableProperty HasCancelButtonProperty = BindableProperty.Create(nameof(HasCancelButton), typeof(bool), typeof(ViolationPopup));

        public LimitationPopup()
        {
            InitializeComponent();
            // This runs after InitializeComponent, so it overrides any HasCancelButton value set
            // in the XAML markup.
            HasCancelButton = false;
        }

        public bool HasCancelButton
        {
            get => (bool)GetValue(HasCancelButtonProperty);
            set => SetValue(HasCancelButtonProperty, value);
        }
    }
}
