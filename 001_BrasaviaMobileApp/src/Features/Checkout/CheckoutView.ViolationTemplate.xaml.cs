/*
 * Builds the item template for checkout entries that carry a violation message: each item becomes
 * a horizontal info panel with a shadow style, holding a word-wrapping label bound to the item's
 * Violation text. Styles and colors are looked up by key through FindResource, first in the page's
 * own resources, then in the application's.
 */
using Brasavia.Mobile.App.Common;
using Brasavia.Mobile.App.Common.Controls.Panels;
using Brasavia.Mobile.App.Features.Checkout.Item;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brasavia.Mobile.App.Features.Checkout
{
    /// <summary>
    /// Корзина товаров
    /// </summary>
    public partial class CheckoutView : BaseContentPage<CheckoutViewModel>
    {
        private DataTemplate CreateViolatingArticleTemplate()
        {
            // The factory runs for each realized item, so every item gets its own label, body and
            // panel instances.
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
                // The binding path is resolved against each item's binding context.
                violationLabel.SetBinding(Label.TextProperty, nameof(ViolatingArticleViewModel.Violation));

                var body = new ContentView
                {
                    Content = new Grid
                    {
                        Children = { violationLabel }
                    }
                };
                // Marking the wrapper headless drops it from the native view tree while its child
                // grid is still laid out.
                CompressedLayout.SetIsHeadless(body, true);

                var panel = new Panel
                {
                    Margin = new Thickness(16, 0, 16, 16)
                };
                panel.SetValue(Panel.OrientationProperty, StackOrientation.Horizontal);
                panel.SetValue(Panel.PanelTypeProperty, PanelType.Info);
                panel.Style = FindResource<Style>("ContentViewWithShadow");
                panel.SetValue(Panel.BodyContentProperty, body);

                return panel;
            });
        }

        private T FindResource<T>(string key)
        {
            // Page resources are checked first, so a page-level key overrides an application-level
            // one.
            if (Resources != null && Resources.TryGetValue(key, out var value))
            {
                // A value stored under the key with another type makes this cast throw.
                return (T)value;
            }

            if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
            {
                return (T)value;
            }

            // A key found in neither dictionary yields the default of T, such as null for Style,
            // rather than an exception.
            return default(T);
        }
    }
}
