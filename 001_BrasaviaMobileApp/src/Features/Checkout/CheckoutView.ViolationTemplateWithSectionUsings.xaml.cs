/*
 * Builds the item template that shows an article's violation message as a horizontal, shadowed
 * info panel. The template's factory creates a bound, word-wrapping label inside a grid and a
 * headless content view, then hands that view to a panel as its body. Styles and colours come from
 * FindResource, which looks in the page's resources first and then in the application's.
 */
using Brasavia.Mobile.App.Common;
using Brasavia.Mobile.App.Common.Controls.Panels;
using Brasavia.Mobile.App.Features.Checkout.Item;
using Brasavia.Mobile.App.Features.Checkout.Sections;
using Brasavia.Mobile.App.Features.Checkout.Sections.Details.Customer;
using Brasavia.Mobile.App.Features.Checkout.Sections.Details.Order;
using Brasavia.Mobile.App.Features.Checkout.Sections.Details.PickUp;
using Brasavia.Mobile.App.Features.Checkout.Sections.PriceDrops;
using Brasavia.Mobile.App.Features.Checkout.Sections.Products;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brasavia.Mobile.App.Features.Checkout
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CheckoutView : BaseContentPage<CheckoutViewModel>
    {
        private DataTemplate CreateViolatingArticleTemplate()
        {
            // The factory runs for each item the template realizes, so every item gets its own
            // label, grid and panel.
            return new DataTemplate(() =>
            {
                var violationLabel = new Label
                {
                    HorizontalOptions = LayoutOptions.Start,
                    HorizontalTextAlignment = TextAlignment.Start,
                    LineBreakMode = LineBreakMode.WordWrap,
                    LineHeight = 1.3,
                    Style = FindResource<Style>("NormalSizeLabelStyle"),
                    TextColor = FindResource<Color>("BrasaviaMessageBlueColor"),
                    VerticalOptions = LayoutOptions.Center,
                    VerticalTextAlignment = TextAlignment.Center
                };
                // The path is resolved against the binding context each templated panel receives,
                // so items need a Violation property.
                violationLabel.SetBinding(Label.TextProperty, nameof(ViolatingArticleViewModel.Violation));

                var grid = new Grid();
                grid.Children.Add(violationLabel);

                var body = new ContentView { Content = grid };
                // A headless layout is flattened away, leaving the grid without an extra native
                // view around it.
                CompressedLayout.SetIsHeadless(body, true);

                var panel = new Panel
                {
                    Margin = new Thickness(16, 0, 16, 16),
                    Style = FindResource<Style>("ContentViewWithShadow")
                };
                panel.SetValue(Panel.OrientationProperty, StackOrientation.Horizontal);
                panel.SetValue(Panel.PanelTypeProperty, PanelType.Info);
                panel.SetValue(Panel.BodyContentProperty, body);

                return panel;
            });
        }

        private T FindResource<T>(string key)
        {
            // A page-level entry with the same key overrides the application-wide one.
            if (Resources != null && Resources.TryGetValue(key, out var value))
            {
                return (T)value;
            }

            // If neither dictionary has the key, this indexer throws, and a value of another type
            // makes the cast fail.
            return (T)Application.Current.Resources[key];
        }
    }
}
