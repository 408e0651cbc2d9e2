/*
 * Builds the "Your order" section header as a DataTemplate, pulling styles, colors and spacing
 * from the page's resources or, failing that, the application's. Each use of the template yields a
 * localized label inside a colored ContentView inside a StackLayout.
 */
using Brasavia.Mobile.App.Common;
using Brasavia.Mobile.App.Common.Service.Localization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brasavia.Mobile.App.Features.Checkout
{
    public partial class CheckoutView : BaseContentPage<CheckoutViewModel>
    {
        private DataTemplate CreateYourOrderTemplate()
        {
            // The factory runs each time the template is instantiated, so every section gets its
            // own views.
            return new DataTemplate(() =>
            {
                var translate = new TranslateExtension { Text = "Checkout_YourOrder" };

                var header = new Label
                {
                    Margin = new Thickness(16, 24),
                    Style = (Style)this.FindResource("SectionHeaderLabelStyle"),
                    Text = (string)((IMarkupExtension)translate).ProvideValue(null)
                };

                var headerBackground = new ContentView
                {
                    BackgroundColor = (Color)this.FindResource("PrimaryColor"),
                    Content = header
                };

                var section = new StackLayout
                {
                    Margin = new Thickness(0, 24, 0, 0),
                    Spacing = (double)this.FindResource("SectionSpacing")
                };
                section.Children.Add(headerBackground);

                return section;
            });
        }

        private object FindResource(string key)
        {
            if (this.Resources != null && this.Resources.TryGetValue(key, out var value))
            {
                return value;
            }

            // Page resources take precedence; if the key is absent in both dictionaries, the
            // application dictionary's indexer throws.
            return Application.Current.Resources[key];
        }
    }
}
