/*
 * Code-behind for a popup page bound to ViolationPopupViewModel that exposes five boolean flags
 * and one button caption as two-way bindable properties. The constructor loads the XAML layout
 * first and then sets every flag to false, so a caller or a binding must switch a flag on after
 * construction. Each CLR property wraps its static BindableProperty through GetValue and SetValue,
 * so bindings and code share one stored value.
 */
using Brasavia.Mobile.App.Common.Controls;
using Brasavia.Mobile.App.Common.Controls.Popup;
using Brasavia.Mobile.App.Common.Service.Localization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brasavia.Mobile.App.Features.Checkout.Popup
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ViolationPopup : BasePopupPage<ViolationPopupViewModel>
	{
		public ViolationPopup()
		{
			// This runs first, so the assignments below overwrite any values the XAML markup may
			// set on these properties.
			InitializeComponent();

			// Every flag starts false, and the constructor takes no parameters, so enabling a
			// button means setting its property afterwards or binding it.
			HasContinueButton = false;
			HasGoBackToCartButton = false;
			HasChangeDeliveryOptionButton = false;
			HasChangeOrderLinesButton = false;
			HasCancelButton = false;
		}

		/// <summary>
		/// Registered two-way, so a bound source also receives values that are set on the page.
		/// </summary>
		public static readonly BindableProperty HasContinueButtonProperty = BindableProperty.Create("HasContinueButton", typeof(bool), typeof(ViolationPopup), null, BindingMode.TwoWay);

		public bool HasContinueButton
		{
			get { return (bool)GetValue(HasContinueButtonProperty); }
			set { SetValue(HasContinueButtonProperty, value); }
		}

		public static readonly BindableProperty HasGoBackToCartButtonProperty = BindableProperty.Create("HasGoBackToCartButton", typeof(bool), typeof(ViolationPopup), null, BindingMode.TwoWay);

		public bool HasGoBackToCartButton
		{
			get { return (bool)GetValue(HasGoBackToCartButtonProperty); }
			set { SetValue(HasGoBackToCartButtonProperty, value); }
		}

		public static readonly BindableProperty HasChangeDeliveryOptionButtonProperty = BindableProperty.Create("HasChangeDeliveryOptionButton", typeof(bool), typeof(ViolationPopup), null, BindingMode.TwoWay);

		public bool HasChangeDeliveryOptionButton
		{
			get { return (bool)GetValue(HasChangeDeliveryOptionButtonProperty); }
			set { SetValue(HasChangeDeliveryOptionButtonProperty, value); }
		}

		public static readonly BindableProperty HasChangeOrderLinesButtonProperty = BindableProperty.Create("HasChangeOrderLinesButton", typeof(bool), typeof(ViolationPopup), null, BindingMode.TwoWay);

		public bool HasChangeOrderLinesButton
		{
			get { return (bool)GetValue(HasChangeOrderLinesButtonProperty); }
			set { SetValue(HasChangeOrderLinesButtonProperty, value); }
		}

		public static readonly BindableProperty HasCancelButtonProperty = BindableProperty.Create("HasCancelButton", typeof(bool), typeof(ViolationPopup), null, BindingMode.TwoWay);

		public bool HasCancelButton
		{
			get { return (bool)GetValue(HasCancelButtonProperty); }
			set { SetValue(HasCancelButtonProperty, value); }
		}

		/// <summary>
		/// The default caption is the localized Checkout_Continue string, read once when this
		/// static field is initialized, so later culture changes do not alter the default.
		/// </summary>
		public static readonly BindableProperty ContinueButtonTextProperty = BindableProperty.Create("ContinueButtonText", typeof(string), typeof(ViolationPopup), AppResources.Checkout_Continue, BindingMode.TwoWay);

		public string ContinueButtonText
		{
			get { return (string)GetValue(ContinueButtonTextProperty); }
			set { SetValue(ContinueButtonTextProperty, value); }
		}
	}
}
