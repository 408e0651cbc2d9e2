/*
 * Defines the per-item template for the checkout article list, where each item is a three-row
 * grid. The rows hold the article control, a read-only services control bound to the item's
 * Services, and a stack that lists the item's Violations through CreateViolationTemplate. A border
 * control spans all three rows and frames them.
 */
using Brasavia.Mobile.App.Common;
using Brasavia.Mobile.App.Common.Controls;
using Brasavia.Mobile.App.Common.Controls.Login;
using Brasavia.Mobile.App.Common.Service.Localization;
using Brasavia.Mobile.App.Features.AppShell;
using Brasavia.Mobile.App.Features.Checkout.Item;
using Brasavia.Mobile.App.Features.Product.Item.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brasavia.Mobile.App.Features.Checkout
{
    public partial class CheckoutView : BaseContentPage<CheckoutViewModel>
    {
        /// <summary>
        /// Each time the list creates an item, the lambda runs and builds a fresh set of controls.
        /// Binding paths resolve against that item's binding context.
        /// </summary>
        private DataTemplate CreateArticleTemplate()
        {
            return new DataTemplate(() =>
            {
                var grid = new Grid
                {
                    RowDefinitions =
                    {
                        new RowDefinition { Height = GridLength.Auto },
                        new RowDefinition { Height = GridLength.Auto },
                        new RowDefinition { Height = GridLength.Auto }
                    }
                };
                CompressedLayout.SetIsHeadless(grid, true);

                // The page's own resources are checked first, then the application's. If neither
                // holds PrimaryColor, the grid keeps its default background.
                if (Resources.TryGetValue("PrimaryColor", out var primaryColor)
                    || Application.Current.Resources.TryGetValue("PrimaryColor", out primaryColor))
                {
                    grid.BackgroundColor = (Color)primaryColor;
                }

                var article = new CheckoutArticleItemControl();
                Grid.SetRow(article, 0);
                grid.Children.Add(article);

                // The negative top padding of -8 pulls the services up toward the article row.
                var services = new ServicesControl
                {
                    Padding = new Thickness(16, -8, 16, 16)
                };
                Grid.SetRow(services, 1);
                services.SetBinding(BindingContextProperty, nameof(CheckoutArticleItemViewModel.Services));
                services.SetValue(ServicesControl.IsReadonlyProperty, true);
                grid.Children.Add(services);

                var violations = new StackLayout();
                Grid.SetRow(violations, 2);
                // The violations stack takes its children from the Violations collection, one item
                // per entry.
                violations.SetBinding(BindableLayout.ItemsSourceProperty, nameof(CheckoutArticleItemViewModel.Violations));
                CompressedLayout.SetIsHeadless(violations, true);
                BindableLayout.SetItemTemplate(violations, CreateViolationTemplate());
                grid.Children.Add(violations);

                // The border is added after the other children, so it is drawn above them across
                // all three rows.
                var border = new ItemBorderControl();
                Grid.SetRow(border, 0);
                Grid.SetRowSpan(border, 3);
                grid.Children.Add(border);

                return grid;
            });
        }
    }
}
