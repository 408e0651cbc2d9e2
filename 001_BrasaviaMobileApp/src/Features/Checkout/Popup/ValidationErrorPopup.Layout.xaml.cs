using System.Collections.Generic;
using Brasavia.Mobile.App.Common.Controls;
using Brasavia.Mobile.App.Common.Controls.Panels;
using Brasavia.Mobile.App.Common.Controls.Popup;
using Brasavia.Mobile.App.Common.Converters;
using Brasavia.Mobile.App.Common.Service.Localization;
using Brasavia.Mobile.App.Features.AppShell;
using Rg.Plugins.Popup.Animations;
using Rg.Plugins.Popup.Enums;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace Brasavia.Mobile.App.Features.Checkout.Popup
{
    public partial class ValidationErrorPopup : BasePopupPage<ValidationErrorPopupViewModel>
    {
        /// <summary>
        /// Holds the page itself, the same object registered as "this" in the name scope, for
        /// bindings that need it.
        /// </summary>
        private ValidationErrorPopup @this;

        /// <summary>
        /// Initializes the component.
        /// </summary>
        private void InitializeComponent()
        {
            var appResources = Application.Current.Resources;

            var listItemsAutoSizeConverter = new ListItemsAutoSizeConverter();
            double itemHeight = 76d;

            var nameScope = NameScope.GetNameScope(this) ?? new NameScope();
            NameScope.SetNameScope(this, nameScope);
            nameScope.RegisterName("this", this);
            if (StyleId == null)
                StyleId = "this";
            @this = this;

            CloseWhenBackgroundIsClicked = false;
            HasSystemPadding = false;

            Resources.Add("ListItemsAutoSizeConverter", listItemsAutoSizeConverter);
            Resources.Add("ItemHeight", itemHeight);
            Resources.Add("True", true);
            Resources.Add("False", false);

            var articleItemTemplate = ArticleItemTemplate;
            Resources.Add("CheckoutOverviewArticleItemDataTemplate", articleItemTemplate);

            var iosArticleItemTemplate = ArticleCellTemplate;
            Resources.Add("iOSCheckoutOverviewArticleItemDataTemplate", iosArticleItemTemplate);

            Animation = new MoveAnimation
            {
                DurationIn = 300,
                DurationOut = 200,
                EasingIn = Easing.CubicOut,
                EasingOut = Easing.CubicIn,
                HasBackgroundAnimation = true,
                PositionIn = MoveAnimationOptions.Bottom,
                PositionOut = MoveAnimationOptions.Bottom
            };

            var rootLayout = new StackLayout
            {
                BackgroundColor = (Color)appResources["PrimaryColor"],
                Spacing = 0d,
                VerticalOptions = LayoutOptions.End,
                Padding = new Thickness(0d, 0d, 0d, AppSizesHelper.BottomSafeAreaThickness)
            };

            // Header with the close button
            var closeButton = new CustomButton();
            closeButton.SetBinding(CustomButton.CommandProperty, "Close");
            closeButton.SetValue(CustomButton.ResourceIdProperty, "Icons.icon__close.svg");
            closeButton.Style = (Style)appResources["PopupHeaderCloseButtonStyle"];

            var headerGrid = new Grid();
            CompressedLayout.SetIsHeadless(headerGrid, true);
            headerGrid.Children.Add(closeButton);
            rootLayout.Children.Add(headerGrid);

            // Warning panel
            var warningPanel = new Panel { Margin = new Thickness(16d, 0d, 16d, 16d) };
            warningPanel.SetValue(Panel.OrientationProperty, StackOrientation.Vertical);
            warningPanel.SetValue(Panel.PanelTypeProperty, PanelType.Warning);

            var warningContent = new ContentView();
            CompressedLayout.SetIsHeadless(warningContent, true);

            var warningLabel = new Label
            {
                HorizontalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                LineBreakMode = LineBreakMode.WordWrap,
                LineHeight = 1.3,
                Style = (Style)appResources["NormalSizeAndItalicLabelStyle"]
            };
            warningLabel.SetBinding(Label.TextProperty, "WarningMessage");
            warningLabel.TextColor = (Color)appResources["BrasaviaMessageOrangeDarkColor"];

            var warningGrid = new Grid();
            warningGrid.Children.Add(warningLabel);
            warningContent.Content = warningGrid;
            warningPanel.SetValue(Panel.BodyContentProperty, warningContent);
            rootLayout.Children.Add(warningPanel);

            // Affected articles, per platform
            var itemsGrid = new Grid();
            CompressedLayout.SetIsHeadless(itemsGrid, true);

            var itemsCollectionView = new CollectionView { Margin = new Thickness(0d, 0d, 0d, 16d) };
            itemsCollectionView.SetBinding(VisualElement.HeightRequestProperty,
                new Binding("Items.Count", converter: listItemsAutoSizeConverter, converterParameter: itemHeight));
            itemsCollectionView.ItemTemplate = articleItemTemplate;
            itemsCollectionView.SetBinding(ItemsView.ItemsSourceProperty, "Items");

            var itemsListView = new CustomListView(ListViewCachingStrategy.RecycleElement)
            {
                Margin = new Thickness(0d, 0d, 0d, 16d),
                HasUnevenRows = true
            };
            itemsListView.SetBinding(VisualElement.HeightRequestProperty,
                new Binding("Items.Count", converter: listItemsAutoSizeConverter, converterParameter: itemHeight));
            itemsListView.ItemTemplate = iosArticleItemTemplate;
            itemsListView.SetBinding(ListView.ItemsSourceProperty, "Items");
            itemsListView.Style = (Style)appResources["ListViewStyle"];

            var itemsView = new OnPlatform<View>();
            itemsView.Platforms.Add(new On { Platform = new List<string> { "Android" }, Value = itemsCollectionView });
            itemsView.Platforms.Add(new On { Platform = new List<string> { "iOS" }, Value = itemsListView });
            itemsGrid.Children.Add(itemsView);
            rootLayout.Children.Add(itemsGrid);

            // Action buttons
            var continueButton = new CustomButton { Margin = new Thickness(16d, 0d, 16d, 24d) };
            continueButton.SetBinding(CustomButton.CommandProperty, "Complete");
            continueButton.SetValue(CustomButton.CommandParameterProperty, true);
            continueButton.HorizontalOptions = LayoutOptions.Fill;
            continueButton.SetBinding(VisualElement.IsVisibleProperty, new Binding("HasContinueButton", source: this));
            continueButton.Style = (Style)appResources["SmallCustomButtonStyle"];
            continueButton.SetBinding(CustomButton.TextProperty, new Binding("ContinueButtonText", source: this));
            rootLayout.Children.Add(continueButton);

            CustomButton CreateBorderButton(string visibilityPath, string textKey)
            {
                var button = new CustomButton { Margin = new Thickness(16d, 0d, 16d, 24d) };
                button.SetBinding(CustomButton.CommandProperty, "Complete");
                button.SetValue(CustomButton.CommandParameterProperty, false);
                button.HorizontalOptions = LayoutOptions.Fill;
                button.SetBinding(VisualElement.IsVisibleProperty, new Binding(visibilityPath, source: this));
                button.Style = (Style)appResources["SmallBorderCustomButtonStyle"];
                button.Text = (string)((IMarkupExtension)new TranslateExtension { Text = textKey }).ProvideValue(null);
                return button;
            }

            rootLayout.Children.Add(CreateBorderButton("HasGoBackToCartButton", "Checkout_GoBackToCart"));
            rootLayout.Children.Add(CreateBorderButton("HasChangeOrderLinesButton", "Checkout_ChangeYourCart"));
            rootLayout.Children.Add(CreateBorderButton("HasChangeDeliveryOptionButton", "Checkout_ChooseOtherDeliveryOption"));
            rootLayout.Children.Add(CreateBorderButton("HasCancelButton", "Checkout_Cancel"));

            Content = rootLayout;
        }
    }
}
