/*
 * Builds the cart item row in code as a seven-row, four-column grid of bound controls; resources
 * are registered first so the later style and trigger lookups can find them.
 */
using Brasavia.Mobile.App.Common.Controls;
using Brasavia.Mobile.App.Common.Controls.Image;
using Brasavia.Mobile.App.Common.Controls.Panels;
using Brasavia.Mobile.App.Common.Controls.Svg;
using Brasavia.Mobile.App.Common.Converters;
using Brasavia.Mobile.App.Common.Service.Localization;
using Brasavia.Mobile.App.Features.Product.Item.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brasavia.Mobile.App.Features.Cart
{
    public partial class CartItemView : Grid
    {
        private CartItemView MainInstance;

        private void InitializeComponent()
        {
            MainInstance = this;

            Resources = new ResourceDictionary();
            Resources.MergedDictionaries.Add(new Styles());
            Resources.Add("DisableConverter", new DisableConverter());
            Resources.Add("IsGreaterThanConverter", new IsGreaterThanConverter());
            Resources.Add("NotConverter", new NotConverter());
            Resources.Add("StringToBoolConverter", new StringToBoolConverter());
            Resources.Add("Zero", 0);

            Style = GetStaticResource<Style>("ListItemBaseStyle");

            var firstItemTrigger = new DataTrigger(typeof(Grid))
            {
                Binding = new Binding("IsFirstItem"),
                Value = "True"
            };
            firstItemTrigger.Setters.Add(new Setter
            {
                Property = View.MarginProperty,
                Value = new Thickness(0, GetStaticResource<double>("FirstListItemTopMargin"), 0, 0)
            });
            Triggers.Add(firstItemTrigger);

            var notFirstItemTrigger = new DataTrigger(typeof(Grid))
            {
                Binding = new Binding("IsFirstItem"),
                Value = "False"
            };
            notFirstItemTrigger.Setters.Add(new Setter
            {
                Property = View.MarginProperty,
                Value = new Thickness(0, 0, 0, 0)
            });
            Triggers.Add(notFirstItemTrigger);

            RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

            var image = new CustomImage();
            SetRow(image, 0);
            SetColumn(image, 0);
            image.SetBinding(CustomImage.SourceProperty, new Binding("Image", BindingMode.OneTime));
            image.Style = GetStaticResource<Style>("CartItemImageStyle");
            Children.Add(image);

            var container = new StackLayout();
            SetRow(container, 0);
            SetColumn(container, 1);
            container.Style = GetStaticResource<Style>("CartItemContainerStackLayoutStyle");

            var titleLabel = new Label();
            titleLabel.Style = GetStaticResource<Style>("CartItemTitleLabelStyle");
            titleLabel.SetBinding(Label.TextProperty, new Binding("Title", BindingMode.OneTime));
            container.Children.Add(titleLabel);

            var articleIdLabel = new Label();
            articleIdLabel.Style = GetStaticResource<Style>("CartItemArticleIdLabelStyle");
            articleIdLabel.SetBinding(Label.TextProperty, new Binding("ArticleIdText", BindingMode.OneTime));
            container.Children.Add(articleIdLabel);

            var amountLabel = new Label();
            amountLabel.Style = GetStaticResource<Style>("CartItemAmountLabelStyle");
            amountLabel.SetBinding(Label.TextProperty, new Binding("AmountText"));
            container.Children.Add(amountLabel);

            var stockIndicator = new StockIndicatorV2();
            stockIndicator.SetBinding(BindingContextProperty, new Binding("StockAndStore.StockIndicator"));
            stockIndicator.Style = GetStaticResource<Style>("CartItemStockIndicatorStyle");
            container.Children.Add(stockIndicator);

            var virtualStoreSelector = new VirtualStoreSelectorV2();
            virtualStoreSelector.SetBinding(BindingContextProperty, new Binding("StockAndStore.VirtualStoreSelector"));
            virtualStoreSelector.Style = GetStaticResource<Style>("CartItemVirtualStoreSelectorStyle");
            container.Children.Add(virtualStoreSelector);

            Children.Add(container);

            var priceControl = new PriceControl();
            SetRow(priceControl, 0);
            SetColumn(priceControl, 2);
            priceControl.SetBinding(BindingContextProperty, new Binding("Prices"));
            priceControl.Style = GetStaticResource<Style>("CartItemPriceControlStyle");
            Children.Add(priceControl);

            var stepper = new StepperControl();
            SetRow(stepper, 1);
            SetColumn(stepper, 1);
            SetColumnSpan(stepper, 2);
            stepper.Style = GetStaticResource<Style>("CartItemStepperControlStyle");
            stepper.SetBinding(StepperControl.ValueProperty, new Binding("Quantity"));
            stepper.SetValue(StepperControl.MinimumValueProperty, 0);
            Children.Add(stepper);

            var servicesControl = new ServicesControl();
            SetRow(servicesControl, 2);
            SetColumn(servicesControl, 0);
            SetColumnSpan(servicesControl, 4);
            servicesControl.SetBinding(BindingContextProperty, new Binding("Services"));
            servicesControl.Style = GetStaticResource<Style>("CartItemServicesControlStyle");
            var servicesTrigger = new DataTrigger(typeof(ServicesControl))
            {
                Binding = new Binding(
                    "BindingContext.Services.Count",
                    converter: GetStaticResource<IValueConverter>("IsGreaterThanConverter"),
                    converterParameter: GetStaticResource<object>("Zero"),
                    source: this),
                Value = "True"
            };
            servicesTrigger.Setters.Add(new Setter
            {
                Property = View.MarginProperty,
                Value = new Thickness(0, 16, 0, 0)
            });
            servicesControl.Triggers.Add(servicesTrigger);
            Children.Add(servicesControl);

            var assemblyGrid = new Grid();
            SetRow(assemblyGrid, 3);
            SetColumn(assemblyGrid, 0);
            SetColumnSpan(assemblyGrid, 4);
            assemblyGrid.Margin = new Thickness(0, 16, 0, 0);
            assemblyGrid.SetBinding(IsVisibleProperty, new Binding("IsAssemblyRequiredByPersonnel"));
            assemblyGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(24) });
            assemblyGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            var infoIcon = new CustomSvgImage();
            SetColumn(infoIcon, 0);
            infoIcon.HeightRequest = 24d;
            infoIcon.SetValue(CustomSvgImage.ResourceIdProperty, "Icons.icon__info.svg");
            infoIcon.VerticalOptions = LayoutOptions.Center;
            infoIcon.WidthRequest = 24d;
            assemblyGrid.Children.Add(infoIcon);

            var assemblyLabel = new Label();
            SetColumn(assemblyLabel, 1);
            assemblyLabel.Margin = new Thickness(8, 0);
            assemblyLabel.FontSize = 14d;
            assemblyLabel.LineHeight = 1.5;
            assemblyLabel.Style = GetStaticResource<Style>("MyriadProItalicLabelStyle");
            assemblyLabel.Text = (string)((IMarkupExtension)new TranslateExtension { Text = "PayAndCollectAssemblyIsRequiredByStorePersonnel" }).ProvideValue(null);
            assemblyLabel.TextColor = GetStaticResource<Color>("SecondaryTextColor");
            assemblyGrid.Children.Add(assemblyLabel);

            Children.Add(assemblyGrid);

            var discountsControl = new DiscountsControl();
            SetRow(discountsControl, 4);
            SetColumn(discountsControl, 0);
            SetColumnSpan(discountsControl, 4);
            discountsControl.SetBinding(BindingContextProperty, new Binding("Discounts"));
            discountsControl.Style = GetStaticResource<Style>("CartItemDiscountsControlStyle");
            var discountsTrigger = new DataTrigger(typeof(DiscountsControl))
            {
                Binding = new Binding(
                    "BindingContext.Discounts.Count",
                    converter: GetStaticResource<IValueConverter>("IsGreaterThanConverter"),
                    converterParameter: GetStaticResource<object>("Zero"),
                    source: this),
                Value = "True"
            };
            discountsTrigger.Setters.Add(new Setter
            {
                Property = View.MarginProperty,
                Value = new Thickness(0, 16, 0, 0)
            });
            discountsControl.Triggers.Add(discountsTrigger);
            Children.Add(discountsControl);

            var warningPanel = new Panel();
            SetRow(warningPanel, 5);
            SetColumn(warningPanel, 0);
            SetColumnSpan(warningPanel, 4);
            warningPanel.Margin = new Thickness(0, 16, 0, 0);
            warningPanel.SetBinding(IsVisibleProperty, new Binding("WarningText", converter: GetStaticResource<IValueConverter>("StringToBoolConverter")));
            warningPanel.SetValue(Panel.OrientationProperty, StackOrientation.Horizontal);
            warningPanel.SetValue(Panel.PanelTypeProperty, PanelType.Warning);
            warningPanel.Style = GetStaticResource<Style>("ContentViewWithShadow");

            var warningContent = new ContentView();
            CompressedLayout.SetIsHeadless(warningContent, true);

            var warningLabel = new Label();
            warningLabel.LineBreakMode = LineBreakMode.WordWrap;
            warningLabel.LineHeight = 1.3;
            warningLabel.Style = GetStaticResource<Style>("NormalMediumSizeLabelStyle");
            warningLabel.SetBinding(Label.TextProperty, new Binding("WarningText"));
            warningLabel.TextColor = GetStaticResource<Color>("BrasaviaMessageOrangeDarkColor");

            warningContent.Content = warningLabel;
            warningPanel.SetValue(Panel.BodyContentProperty, warningContent);
            Children.Add(warningPanel);

            var separator = new BoxView();
            SetRow(separator, 6);
            SetColumn(separator, 0);
            SetColumnSpan(separator, 4);
            separator.Style = GetStaticResource<Style>("ListItemSeparatorStyle");
            Children.Add(separator);

            var additionalActionsButton = new CustomButton();
            SetRow(additionalActionsButton, 0);
            SetRowSpan(additionalActionsButton, 2);
            SetColumn(additionalActionsButton, 3);
            additionalActionsButton.SetBinding(CustomButton.CommandProperty, new Binding("AdditionalActions"));
            additionalActionsButton.SetBinding(CustomButton.CommandParameterProperty, new Binding("."));
            additionalActionsButton.IsVisible = Device.RuntimePlatform != Device.iOS;
            additionalActionsButton.SetValue(CustomButton.ResourceIdProperty, "Icons.icon__more--horizontal.svg");
            additionalActionsButton.Style = GetStaticResource<Style>("ListItemAdditionalActionsButtonStyle");
            Children.Add(additionalActionsButton);
        }

        private T GetStaticResource<T>(string key)
        {
            // Local keys such as the converters and "Zero" are found here first; any other key
            // falls back to the application-wide resources.
            if (Resources.TryGetValue(key, out var value))
                return (T)value;
            return (T)Application.Current.Resources[key];
        }
    }
}
