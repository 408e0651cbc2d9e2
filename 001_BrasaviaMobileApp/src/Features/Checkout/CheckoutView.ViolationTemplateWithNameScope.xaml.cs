/*
 * Builds in code the item template for a checkout article that breaks a rule: a horizontal,
 * shadowed info panel whose body is a wrapping label bound to the item's Violation text. Styles
 * and the text colour come from a lookup that checks the page's resources first, then the
 * application's.
 */
using Brasavia.Mobile.App.Common;
using Brasavia.Mobile.App.Common.Controls.Panels;
using Brasavia.Mobile.App.Common.Service;
using Brasavia.Mobile.App.Common.Service.Dependency;
using Brasavia.Mobile.App.Common.Service.Analytics;
using Brasavia.Mobile.App.Common.Service.Localization;
using Brasavia.Mobile.App.Features.Checkout.Item;
using Brasavia.Mobile.App.Features.Checkout.Sections;
using Brasavia.Mobile.App.Features.NavigationDrawer;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brasavia.Mobile.App.Features.Checkout
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CheckoutView : BaseContentPage<CheckoutViewModel>
    {
        private DataTemplate CreateViolatingArticleTemplate()
        {
            // The factory runs for each rendered item, so every item gets its own panel and
            // controls.
            return new DataTemplate(() =>
            {
                var panel = new Panel
                {
                    Margin = new Thickness(16, 0, 16, 16),
                    Style = FindStaticResource("ContentViewWithShadow") as Style
                };
                // Each panel gets a fresh name scope, so names inside one instance are resolved
                // apart from other items and the page.
                NameScope.SetNameScope(panel, new Xamarin.Forms.Internals.NameScope());
                panel.SetValue(Panel.OrientationProperty, StackOrientation.Horizontal);
                panel.SetValue(Panel.PanelTypeProperty, PanelType.Info);

                var content = new ContentView();
                // Headless means the wrapper can be left out of the native view tree, saving a
                // layer.
                CompressedLayout.SetIsHeadless(content, true);

                var grid = new Grid();

                var label = new Label
                {
                    HorizontalOptions = LayoutOptions.Start,
                    HorizontalTextAlignment = TextAlignment.Start,
                    LineBreakMode = LineBreakMode.WordWrap,
                    LineHeight = 1.3,
                    Style = FindStaticResource("NormalSizeLabelStyle") as Style,
                    VerticalOptions = LayoutOptions.Center,
                    VerticalTextAlignment = TextAlignment.Center
                };
                // The path is resolved against the item's binding context, expected to be a
                // ViolatingArticleViewModel.
                label.SetBinding(Label.TextProperty, nameof(ViolatingArticleViewModel.Violation));
                // If the key is missing or holds something other than a Color, the label keeps the
                // colour from its style.
                if (FindStaticResource("BrasaviaMessageBlueColor") is Color textColor)
                {
                    label.TextColor = textColor;
                }

                grid.Children.Add(label);
                content.Content = grid;
                panel.SetValue(Panel.BodyContentProperty, content);

                return panel;
            });
        }

        /// <summary>
        /// Returns null when neither dictionary has the key, so the callers' `as Style` leaves the
        /// style unset.
        /// </summary>
        private object FindStaticResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
            {
                return value;
            }

            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
            {
                return value;
            }

            return null;
        }
    }
}
