/*
 * A Xamarin.Forms view with two bindable View slots, a body and a search header; assigning either
 * property places that view into a matching child presenter (BodyView or SearchHeaderView) defined
 * in the compiled XAML. The placement is done inside each property's coerce callback rather than a
 * property-changed handler.
 */
using System.CodeDom.Compiler;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brasavia.Mobile.App.Common.Controls.Navigation
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class FakeNavigationBarWithSearch : ContentView
	{
		public static readonly BindableProperty BodyContentProperty = BindableProperty.Create(
			propertyName: nameof(BodyContent),
			returnType: typeof(View),
			declaringType: typeof(FakeNavigationBarWithSearch), null,
			BindingMode.OneWay,
			propertyChanged: null,
			coerceValue: BodyContentCoerceValue);

		public View BodyContent
		{
			get => (View)GetValue(BodyContentProperty);
			set => SetValue(BodyContentProperty, value);
		}

		/// <summary>
		/// The child presenter is updated before the value is stored. A null or non-View value
		/// fails the pattern test, so the presenter keeps its previous content, and the value is
		/// still returned unchanged.
		/// </summary>
		private static object BodyContentCoerceValue(BindableObject bindableObject, object value)
		{
			if (bindableObject != null && value is View contentView)
			{
				((FakeNavigationBarWithSearch)bindableObject).BodyView.Content = contentView;
			}

			return value;
		}

		public static readonly BindableProperty HeaderContentProperty = BindableProperty.Create(
			propertyName: nameof(HeaderContent),
			returnType: typeof(View),
			declaringType: typeof(FakeNavigationBarWithSearch), null,
			BindingMode.OneWay,
			propertyChanged: null,
			coerceValue: HeaderContentCoerceValue);

		public View HeaderContent
		{
			get => (View)GetValue(HeaderContentProperty);
			set => SetValue(HeaderContentProperty, value);
		}

		private static object HeaderContentCoerceValue(BindableObject bindableObject, object value)
		{
			if (bindableObject != null && value is View contentView)
			{
				((FakeNavigationBarWithSearch)bindableObject).SearchHeaderView.Content = contentView;
			}

			return value;
		}

		public FakeNavigationBarWithSearch()
		{
			// Builds the XAML tree, which sets the BodyView and SearchHeaderView fields that both
			// coerce callbacks write into.
			InitializeComponent();
		}
	}
}
