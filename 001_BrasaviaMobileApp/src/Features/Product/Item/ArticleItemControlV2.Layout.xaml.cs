/*
 * Builds in code the article row: a 10-row, 4-column grid whose children bind to paths under
 * "Article" on the inherited binding context. The three section views are kept in fields so
 * triggers can shift the stock and badge rows into column 1 when all three are hidden.
 */
namespace Brasavia.Mobile.App.Features.Product.Item
{
    using Brasavia.Mobile.App.Common.Controls;
    using Brasavia.Mobile.App.Common.Controls.Image;
    using Brasavia.Mobile.App.Common.Controls.Svg;
    using Brasavia.Mobile.App.Common.Converters;
    using Brasavia.Mobile.App.Common.Service.Localization;
    using Brasavia.Mobile.App.Features.Product.Item.Controls;
    using Brasavia.Mobile.App.Features.Product.Sections;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    public partial class ArticleItemControlV2 : ContentView
    {
        private CustomImage ImageInstance;
        private SpecificationsView SpecificationsViewInstance;
        private ModelCompatibilitiesView ModelCompatibilitiesViewInstance;
        private ChemicalInformationView ChemicalInformationViewInstance;

        /// <summary>
        /// A missing key or a value of another type throws while the tree is being built.
        /// </summary>
        private static T FromResources<T>(string key) => (T)Application.Current.Resources[key];

        private void InitializeComponent()
        {
            Resources.Add("StringToBoolConverter", new StringToBoolConverter());

            var root = new Grid
            {
                Padding = new Thickness(16, 16, 16, 16),
                ColumnSpacing = 8,
                RowSpacing = 0,
                RowDefinitions =
                {
                    new RowDefinition { Height = 22 },
                    new RowDefinition { Height = 22 },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = 56 },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = 44 },
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = GridLength.Auto },
                },
            };

            ImageInstance = new CustomImage
            {
                StyleId = "ImageInstance",
                HeightRequest = 44,
                WidthRequest = 44,
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Start,
                Style = FromResources<Style>("ImageStyle"),
            };
            Grid.SetRow(ImageInstance, 0);
            Grid.SetRowSpan(ImageInstance, 2);
            Grid.SetColumn(ImageInstance, 0);
            var showImageTap = new TapGestureRecognizer();
            showImageTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("Article.ShowImage"));
            ImageInstance.GestureRecognizers.Add(showImageTap);
            root.Children.Add(ImageInstance);

            var titleLabel = new Label
            {
                LineBreakMode = LineBreakMode.TailTruncation,
                MaxLines = 1,
                Style = FromResources<Style>("ArticleTitleLabelStyle"),
            };
            Grid.SetRow(titleLabel, 0);
            Grid.SetColumn(titleLabel, 1);
            Grid.SetColumnSpan(titleLabel, 2);
            titleLabel.SetBinding(Label.TextProperty, new Binding("Article.Title"));
            root.Children.Add(titleLabel);

            var articleIdLabel = new Label
            {
                Margin = new Thickness(0, 0, 0, 0),
                MaxLines = 1,
                Style = FromResources<Style>("ArticleIdLabelStyle"),
                VerticalTextAlignment = TextAlignment.Center,
            };
            Grid.SetRow(articleIdLabel, 1);
            Grid.SetColumn(articleIdLabel, 1);
            Grid.SetColumnSpan(articleIdLabel, 2);
            articleIdLabel.SetBinding(Label.TextProperty, new Binding("Article.ArticleIdText"));
            root.Children.Add(articleIdLabel);

            var descriptionLabel = new Label
            {
                Margin = new Thickness(0, 8, 0, 0),
                LineBreakMode = LineBreakMode.WordWrap,
                LineHeight = 1.2,
                Style = FromResources<Style>("NormalSizeLabelStyle"),
            };
            Grid.SetRow(descriptionLabel, 3);
            Grid.SetColumn(descriptionLabel, 1);
            Grid.SetColumnSpan(descriptionLabel, 3);
            descriptionLabel.SetBinding(IsVisibleProperty, new Binding("Article.HasDescription"));
            descriptionLabel.SetBinding(Label.TextProperty, new Binding("Article.Description"));
            root.Children.Add(descriptionLabel);

            var priceControl = new PriceControl();
            Grid.SetRow(priceControl, 0);
            Grid.SetRowSpan(priceControl, 3);
            Grid.SetColumn(priceControl, 3);
            priceControl.SetValue(PriceControl.AlignRightProperty, true);
            priceControl.SetBinding(BindingContextProperty, new Binding("Article.Prices", BindingMode.OneWay));
            priceControl.SetValue(StackLayout.SpacingProperty, 3d);
            root.Children.Add(priceControl);

            SpecificationsViewInstance = new SpecificationsView
            {
                StyleId = "SpecificationsViewInstance",
                Margin = new Thickness(0, 8, 0, 0),
            };
            Grid.SetRow(SpecificationsViewInstance, 4);
            Grid.SetColumn(SpecificationsViewInstance, 0);
            Grid.SetColumnSpan(SpecificationsViewInstance, 4);
            SpecificationsViewInstance.SetBinding(BindingContextProperty, new Binding("Article.Specifications", BindingMode.OneWay));
            root.Children.Add(SpecificationsViewInstance);

            ModelCompatibilitiesViewInstance = new ModelCompatibilitiesView
            {
                StyleId = "ModelCompatibilitiesViewInstance",
                Margin = new Thickness(0, 8, 0, 0),
            };
            Grid.SetRow(ModelCompatibilitiesViewInstance, 5);
            Grid.SetColumn(ModelCompatibilitiesViewInstance, 0);
            Grid.SetColumnSpan(ModelCompatibilitiesViewInstance, 4);
            ModelCompatibilitiesViewInstance.SetBinding(BindingContextProperty, new Binding("Article.ModelCompatibilities", BindingMode.OneWay));
            root.Children.Add(ModelCompatibilitiesViewInstance);

            ChemicalInformationViewInstance = new ChemicalInformationView
            {
                StyleId = "ChemicalInformationViewInstance",
                Margin = new Thickness(0, 8, 0, 0),
            };
            Grid.SetRow(ChemicalInformationViewInstance, 6);
            Grid.SetColumn(ChemicalInformationViewInstance, 0);
            Grid.SetColumnSpan(ChemicalInformationViewInstance, 4);
            ChemicalInformationViewInstance.SetBinding(BindingContextProperty, new Binding("Article.ChemicalInformation"));
            ChemicalInformationViewInstance.SetValue(ChemicalInformationView.ExpandModeProperty, ExpandMode.ExpandToPopup);
            root.Children.Add(ChemicalInformationViewInstance);

            var stockAndLocation = new StockAndLocationView
            {
                Margin = new Thickness(0, 8, 0, 0),
            };
            Grid.SetRow(stockAndLocation, 7);
            Grid.SetColumn(stockAndLocation, 0);
            Grid.SetColumnSpan(stockAndLocation, 2);
            stockAndLocation.SetBinding(BindingContextProperty, new Binding("Article.StockAndStore", BindingMode.OneWay));
            stockAndLocation.Triggers.Add(new MultiTrigger(typeof(StockAndLocationView))
            {
                Conditions =
                {
                    new BindingCondition { Binding = new Binding("IsVisible", source: SpecificationsViewInstance), Value = false },
                    new BindingCondition { Binding = new Binding("IsVisible", source: ModelCompatibilitiesViewInstance), Value = false },
                    new BindingCondition { Binding = new Binding("IsVisible", source: ChemicalInformationViewInstance), Value = false },
                },
                Setters =
                {
                    new Setter { Property = Grid.ColumnProperty, Value = 1 },
                    new Setter { Property = Grid.ColumnSpanProperty, Value = 1 },
                },
            });
            root.Children.Add(stockAndLocation);

            var comingSoonGrid = new Grid
            {
                Margin = new Thickness(0, 8, 0, 0),
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = 24 },
                    new ColumnDefinition { Width = GridLength.Star },
                },
            };
            comingSoonGrid.SetBinding(IsVisibleProperty, new Binding("Article.StockAndStore.IsComingSoon"));
            Grid.SetRow(comingSoonGrid, 7);
            Grid.SetColumn(comingSoonGrid, 0);
            Grid.SetColumnSpan(comingSoonGrid, 2);

            var infoIcon = new CustomSvgImage
            {
                HeightRequest = 24,
                WidthRequest = 24,
                VerticalOptions = LayoutOptions.Center,
            };
            Grid.SetColumn(infoIcon, 0);
            infoIcon.SetValue(CustomSvgImage.ResourceIdProperty, "Icons.icon__info.svg");
            comingSoonGrid.Children.Add(infoIcon);

            var restockStack = new StackLayout
            {
                Margin = new Thickness(8, 0),
                VerticalOptions = LayoutOptions.Center,
            };
            Grid.SetColumn(restockStack, 1);
            var restockLabel = new Label
            {
                FontSize = 14,
                LineHeight = 1.5,
                Style = FromResources<Style>("MyriadProItalicLabelStyle"),
            };
            restockLabel.SetBinding(Label.TextProperty, new Binding("Article.StockAndStore.RestockEtaText"));
            restockLabel.TextColor = FromResources<Color>("SecondaryTextColor");
            restockStack.Children.Add(restockLabel);
            comingSoonGrid.Children.Add(restockStack);
            root.Children.Add(comingSoonGrid);

            var buttonsGrid = new Grid
            {
                Margin = new Thickness(0, 8, 0, 0),
                ColumnSpacing = 8,
                HorizontalOptions = LayoutOptions.End,
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Star },
                },
            };
            Grid.SetRow(buttonsGrid, 7);
            Grid.SetColumn(buttonsGrid, 2);
            Grid.SetColumnSpan(buttonsGrid, 2);
            buttonsGrid.SetBinding(IsVisibleProperty, new Binding("Article.AddToCart.IsLoaded"));

            var addToWishList = new AddToWishListControl();
            Grid.SetColumn(addToWishList, 0);
            addToWishList.BackgroundColor = FromResources<Color>("LightAccentColor");
            addToWishList.SetBinding(BindingContextProperty, new Binding("Article.AddToWishList"));
            addToWishList.ImageColor = FromResources<Color>("DarkAccentColor");
            addToWishList.Style = FromResources<Style>("SmallCircleCustomButtonStyle");
            addToWishList.TextColor = FromResources<Color>("DarkAccentColor");
            buttonsGrid.Children.Add(addToWishList);

            var addToCart = new AddToCartControl();
            Grid.SetColumn(addToCart, 1);
            addToCart.SetBinding(BindingContextProperty, new Binding("Article.AddToCart"));
            addToCart.Style = FromResources<Style>("SmallCircleCustomButtonStyle");
            addToCart.Triggers.Add(new DataTrigger(typeof(AddToCartControl))
            {
                Binding = new Binding("IsAdded"),
                Value = true,
                Setters =
                {
                    new Setter { Property = CustomButton.ResourceIdProperty, Value = "Icons.icon__check--2.svg" },
                },
            });
            buttonsGrid.Children.Add(addToCart);

            var notifyButton = new CustomButton();
            Grid.SetColumn(notifyButton, 1);
            notifyButton.SetBinding(CustomButton.CommandProperty, new Binding("Article.NotifyEmptyStock.Observe"));
            notifyButton.SetBinding(IsVisibleProperty, new Binding("Article.NotifyEmptyStock.IsLoaded"));
            notifyButton.SetValue(CustomButton.ResourceIdProperty, "Icons.icon__bell.svg");
            notifyButton.Style = FromResources<Style>("SmallCircleCustomButtonStyle");
            buttonsGrid.Children.Add(notifyButton);
            root.Children.Add(buttonsGrid);

            var energyDeclaration = new EnergyDeclarationControl
            {
                Margin = new Thickness(0, 8, 0, 0),
            };
            Grid.SetRow(energyDeclaration, 8);
            Grid.SetColumn(energyDeclaration, 0);
            Grid.SetColumnSpan(energyDeclaration, 4);
            energyDeclaration.SetBinding(BindingContextProperty, new Binding("Article.EnergyDeclaration"));
            energyDeclaration.SetBinding(IsVisibleProperty, new Binding("IsLoaded", BindingMode.OneWay));
            root.Children.Add(energyDeclaration);

            var badgesGrid = new Grid
            {
                Margin = new Thickness(0, 8, 0, 0),
                ColumnSpacing = 4,
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = GridLength.Star },
                },
            };
            Grid.SetRow(badgesGrid, 9);
            Grid.SetColumn(badgesGrid, 0);
            Grid.SetColumnSpan(badgesGrid, 4);
            badgesGrid.Triggers.Add(new MultiTrigger(typeof(Grid))
            {
                Conditions =
                {
                    new BindingCondition { Binding = new Binding("Article.ShowTestedBadge", BindingMode.OneWay), Value = false },
                    new BindingCondition { Binding = new Binding("Article.Badges.IsLoaded", BindingMode.OneWay), Value = false },
                },
                Setters =
                {
                    new Setter { Property = IsVisibleProperty, Value = false },
                },
            });
            badgesGrid.Triggers.Add(new MultiTrigger(typeof(Grid))
            {
                Conditions =
                {
                    new BindingCondition { Binding = new Binding("IsVisible", source: SpecificationsViewInstance), Value = false },
                    new BindingCondition { Binding = new Binding("IsVisible", source: ModelCompatibilitiesViewInstance), Value = false },
                    new BindingCondition { Binding = new Binding("IsVisible", source: ChemicalInformationViewInstance), Value = false },
                },
                Setters =
                {
                    new Setter { Property = Grid.ColumnProperty, Value = 1 },
                    new Setter { Property = Grid.ColumnSpanProperty, Value = 3 },
                },
            });

            var testedLabel = new Label
            {
                Padding = new Thickness(4, 2, 4, 2),
                BackgroundColor = FromResources<Color>("BrasaviaIsTestedBackgroundColor"),
                FontFamily = FromResources<string>("FuturaBoldFontFamily"),
                FontSize = 12,
                VerticalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center,
            };
            Grid.SetColumn(testedLabel, 0);
            testedLabel.SetBinding(IsVisibleProperty, new Binding("Article.ShowTestedBadge", BindingMode.OneWay));
            testedLabel.Text = (string)((IMarkupExtension)new TranslateExtension { Text = "Article_Tested" }).ProvideValue(null);
            badgesGrid.Children.Add(testedLabel);

            var badges = new BadgesControl
            {
                HeightRequest = 32,
                VerticalOptions = LayoutOptions.Center,
            };
            Grid.SetColumn(badges, 1);
            badges.SetBinding(BindingContextProperty, new Binding("Article.Badges", BindingMode.OneWay));
            badges.SetBinding(IsVisibleProperty, new Binding("IsLoaded", BindingMode.OneWay));
            badges.SetValue(StackLayout.OrientationProperty, StackOrientation.Horizontal);
            badges.SetValue(StackLayout.SpacingProperty, 4d);
            badgesGrid.Children.Add(badges);
            root.Children.Add(badgesGrid);

            Content = root;
        }
    }
}
