/*
 * Ties the checkout page's lifecycle to the reserved-stock countdowns held by its view model, and
 * builds an item template that shows an article's violation. When the page appears, every reserved
 * stock's countdown is restarted. When it disappears, they are stopped and a product cache update
 * starts without waiting for it. Styles and colors for the template come from GetResource, which
 * prefers the page's own resources over the application's.
 */
using Brasavia.Mobile.App.Common;
using Brasavia.Mobile.App.Common.Controls;
using Brasavia.Mobile.App.Common.Controls.Dialog;
using Brasavia.Mobile.App.Common.Controls.EmptyData;
using Brasavia.Mobile.App.Common.Controls.Item;
using Brasavia.Mobile.App.Common.Controls.Panels;
using Brasavia.Mobile.App.Features.AppShell;
using Brasavia.Mobile.App.Features.Checkout.Item;
using Brasavia.Mobile.App.Features.Checkout.Section.StockDropOffArea;
using Brasavia.Mobile.App.Features.Checkout.Sections;
using Brasavia.Mobile.App.Features.Product.Item.Controls;
using Brasavia.Mobile.App.Features.Stock;
using Brasavia.Mobile.App.Models;
using Brasavia.Mobile.App.Common.Service.Localization;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

namespace Brasavia.Mobile.App.Features.Checkout
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CheckoutView : BaseContentPage<CheckoutViewModel>
    {
        #region Constructor
        public CheckoutView()
        {
            InitializeComponent();

            // This is set after InitializeComponent, so it replaces any title the XAML assigns.
            Title = LocalizedStrings.Checkout;
        }
        #endregion

        #region Protected methods
        protected override void OnAppearing()
        {
            base.OnAppearing();

            // OnDisappearing stops these countdowns, so each one is restarted whenever the page
            // shows again.
            foreach (var stockWithStatus in ViewModel.ReservedStockWithStatuses)
            {
                stockWithStatus.RestartCountdown();
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            foreach (var stockWithStatus in ViewModel.ReservedStockWithStatuses)
            {
                stockWithStatus.StopCountdown();
            }

            // The task is discarded, so leaving the page does not wait for the cache update, and
            // any exception from it is not observed here.
            _ = ViewModel.UpdateProductCacheAsync();
        }
        #endregion

        #region Private methods
        private DataTemplate CreateViolatingArticleTemplate()
        {
            return new DataTemplate(() =>
            {
                var violationLabel = new Label
                {
                    HorizontalOptions = LayoutOptions.Start,
                    HorizontalTextAlignment = TextAlignment.Start,
                    LineBreakMode = LineBreakMode.WordWrap,
                    LineHeight = 1.3,
                    Style = GetResource<Style>("NormalSizeLabelStyle"),
                    TextColor = GetResource<Color>("BrasaviaMessageBlueColor"),
                    VerticalOptions = LayoutOptions.Center,
                    VerticalTextAlignment = TextAlignment.Center
                };
                // The text binds to Violation on each item's binding context, which is expected to
                // be a ViolatingArticleViewModel.
                violationLabel.SetBinding(Label.TextProperty, nameof(ViolatingArticleViewModel.Violation));

                var grid = new Grid();
                grid.Children.Add(violationLabel);

                var bodyContent = new ContentView
                {
                    Content = grid
                };
                // A headless ContentView creates no native view of its own; it only wraps the grid
                // as the panel's body.
                CompressedLayout.SetIsHeadless(bodyContent, true);

                var panel = new Panel
                {
                    Margin = new Thickness(16, 0, 16, 16),
                    Style = GetResource<Style>("ContentViewWithShadow")
                };
                // These bindable properties make a horizontal Info panel whose body is the wrapped
                // violation label.
                panel.SetValue(Panel.OrientationProperty, StackOrientation.Horizontal);
                panel.SetValue(Panel.PanelTypeProperty, PanelType.Info);
                panel.SetValue(Panel.BodyContentProperty, bodyContent);

                return panel;
            });
        }

        private T GetResource<T>(string key)
        {
            // Page resources are checked first, so a page-level key overrides an app-wide one with
            // the same name; a value of the wrong type makes the cast throw.
            if (Resources != null && Resources.TryGetValue(key, out var value))
            {
                return (T)value;
            }

            return (T)Application.Current.Resources[key];
        }
        #endregion
    }
}
