/*
 * Builds the checkout summary view in code: a vertical stack with a price breakdown section, a
 * login prompt, the delivery section and a continue-and-pay button. Every changing value and
 * command comes from a TemplateBinding whose path starts with BindingContext, so it resolves
 * against the templated parent's context rather than the context of the new controls. Styles,
 * converters, colours and spacing are looked up by key through GetResource, which checks the
 * page's resources before the application's. Fixed texts come from Translate using localisation
 * keys.
 */
using Brasavia.Mobile.App.Common;
using Brasavia.Mobile.App.Common.Controls;
using Brasavia.Mobile.App.Common.Controls.Login;
using Brasavia.Mobile.App.Common.Service.Localization;
using Brasavia.Mobile.App.Features.AppShell;
using Brasavia.Mobile.App.Features.Checkout.Sections;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brasavia.Mobile.App.Features.Checkout
{
    public partial class CheckoutView : BaseContentPage<CheckoutViewModel>
    {
        /// <summary>
        /// Creates a new control tree on every call. Children are added to each layout in the order
        /// they stack on screen: the summary section, the login prompt, the delivery section and
        /// then the pay button.
        /// </summary>
        internal object LoadDataTemplate()
        {
            // The bottom margin puts AppSizesHelper.BottomSafeAreaThickness below the last child.
            // The (double) unboxing throws if the SectionSpacing key is absent, because
            // GetResource then returns null.
            var mainStyle = new StackLayout
            {
                Spacing = (double)GetResource("SectionSpacing"),
                Margin = new Thickness(0, 0, 0, AppSizesHelper.BottomSafeAreaThickness)
            };

            var sectionLayout = new StackLayout
            {
                Style = GetResource("SectionStyle") as Style
            };

            var checkoutGrid = new Grid { Margin = new Thickness(16) };

            // Column 0 is star-sized and takes whatever width column 1 leaves, while column 1 is
            // auto-sized to its widest value text, so captions sit left and amounts sit right. The
            // converter parses "*" to one star and "Auto" to GridLength.Auto.
            checkoutGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("*") });
            checkoutGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("Auto") });
            // There are four auto rows, one per price line: services in row 0, discount in row 1,
            // VAT in row 2 and total in row 3.
            checkoutGrid.RowDefinitions.Add(new RowDefinition { Height = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("Auto") });
            checkoutGrid.RowDefinitions.Add(new RowDefinition { Height = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("Auto") });
            checkoutGrid.RowDefinitions.Add(new RowDefinition { Height = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("Auto") });
            checkoutGrid.RowDefinitions.Add(new RowDefinition { Height = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("Auto") });


            var priceLabel = new Label
            {
                FontSize = 12,
                Margin = new Thickness(0,0,0,8),
                Style = GetResource("MyriadProSemiboldLabelStyle") as Style,
                Text = Translate("Checkout_Option")
            };
            // Each line pairs a caption in column 0 with its value in column 1. Both labels bind
            // IsVisible to the same text through StringToBoolConverter, so a caption only ever
            // shows together with its amount.
            Grid.SetRow(priceLabel, 0);
            Grid.SetColumn(priceLabel, 0);

            priceLabel.SetBinding(VisualElement.IsVisibleProperty,
                new TemplateBinding("BindingContext.ServicesPriceText", converter: GetResource("StringToBoolConverter") as IValueConverter));

            checkoutGrid.Children.Add(priceLabel);


            var priceLabelValueUnderThreshold = new Label
            {
                FontSize = 12,
                Margin = new Thickness(0,0,0,8),
                Style = GetResource("MyriadProRegularLabelStyle") as Style,
                HorizontalOptions = LayoutOptions.End
            };
            Grid.SetRow(priceLabelValueUnderThreshold, 0);
            Grid.SetColumn(priceLabelValueUnderThreshold, 1);


            // The label shows ServicesPriceText exactly as the view model formats it, with no
            // string format applied here.
            priceLabelValueUnderThreshold.SetBinding(Label.TextProperty, new TemplateBinding("BindingContext.ServicesPriceText"));


            priceLabelValueUnderThreshold.SetBinding(VisualElement.IsVisibleProperty,
                new TemplateBinding("BindingContext.ServicesPriceText", converter: GetResource("StringToBoolConverter") as IValueConverter));


            checkoutGrid.Children.Add(priceLabelValueUnderThreshold);


            var discontLabel = new Label
            {
                FontSize = 12,
                Margin = new Thickness(0, 0, 0, 8),
                Style = GetResource("MyriadProSemiboldLabelStyle") as Style,
                Text = Translate("Checkout_Discount")
            };
            // Margins of 8 below rows 0 and 1 and above row 3 create the gaps. The VAT row has no
            // margin, so it sits directly between the discount and total lines.
            Grid.SetRow(discontLabel, 1);
            Grid.SetColumn(discontLabel, 0);

            discontLabel.SetBinding(VisualElement.IsVisibleProperty,
                new TemplateBinding("BindingContext.DiscountPriceText", converter: GetResource("StringToBoolConverter") as IValueConverter));

            checkoutGrid.Children.Add(discontLabel);

            var discontLabelValueOverThreshold = new Label
            {
                FontSize = 12,
                Margin = new Thickness(0, 0, 0, 8),
                Style = GetResource("MyriadProRegularLabelStyle") as Style,
                HorizontalOptions = LayoutOptions.End,
            };
            Grid.SetRow(discontLabelValueOverThreshold, 1);
            Grid.SetColumn(discontLabelValueOverThreshold, 1);

            discontLabelValueOverThreshold.SetBinding(VisualElement.IsVisibleProperty,
                new TemplateBinding("BindingContext.DiscountPriceText", converter: GetResource("StringToBoolConverter") as IValueConverter));


            // The format puts a minus sign in front of the view model's text. For example, a
            // DiscountPriceText of "5.00" shows as "-5.00", while a text that already starts with
            // a minus would show "--5.00".
            discontLabelValueOverThreshold.SetBinding(Label.TextProperty, new TemplateBinding("BindingContext.DiscountPriceText", stringFormat: "-{0}"));

            checkoutGrid.Children.Add(discontLabelValueOverThreshold);

            var vatLabel = new Label
            {
                FontSize = 12,
                Style = GetResource("MyriadProSemiboldLabelStyle") as Style,
                Text = Translate("Checkout_VAT")
            };
            Grid.SetRow(vatLabel, 2);
            Grid.SetColumn(vatLabel, 0);

            vatLabel.SetBinding(VisualElement.IsVisibleProperty,
                new TemplateBinding("BindingContext.VatPriceText", converter: GetResource("StringToBoolConverter") as IValueConverter));

            checkoutGrid.Children.Add(vatLabel);


            var vatLabelValue = new Label
            {
                FontSize = 12,
                Style = GetResource("MyriadProRegularLabelStyle") as Style,
                HorizontalOptions = LayoutOptions.End
            };
            Grid.SetRow(vatLabelValue, 2);
            Grid.SetColumn(vatLabelValue, 1);

            vatLabelValue.SetBinding(VisualElement.IsVisibleProperty,
                new TemplateBinding("BindingContext.VatPriceText", converter: GetResource("StringToBoolConverter") as IValueConverter));


            vatLabelValue.SetBinding(Label.TextProperty, new TemplateBinding("BindingContext.VatPriceText"));


            checkoutGrid.Children.Add(vatLabelValue);

            // The top margin of 8 separates the total line from the VAT line above it.
            var totalAmountLabel = new Label
            {
                FontSize = 12,
                Margin = new Thickness(0, 8, 0, 0),
                Style = GetResource("MyriadProSemiboldLabelStyle") as Style,
                Text = Translate("Checkout_TotalAmount")
            };
            Grid.SetRow(totalAmountLabel, 3);
            Grid.SetColumn(totalAmountLabel, 0);


            totalAmountLabel.SetBinding(VisualElement.IsVisibleProperty,
                new TemplateBinding("BindingContext.TotalPriceText", converter: GetResource("StringToBoolConverter") as IValueConverter));

            checkoutGrid.Children.Add(totalAmountLabel);


            var totalAmountLabelValueNew = new Label
            {
                FontSize = 12,
                Margin = new Thickness(0, 8, 0, 0),
                Style = GetResource("MyriadProRegularLabelStyle") as Style,
                HorizontalOptions = LayoutOptions.End
            };
            Grid.SetRow(totalAmountLabelValueNew, 3);
            Grid.SetColumn(totalAmountLabelValueNew, 1);

            totalAmountLabelValueNew.SetBinding(VisualElement.IsVisibleProperty,
                new TemplateBinding("BindingContext.TotalPriceText", converter: GetResource("StringToBoolConverter") as IValueConverter));


            totalAmountLabelValueNew.SetBinding(Label.TextProperty, new TemplateBinding("BindingContext.TotalPriceText"));

            checkoutGrid.Children.Add(totalAmountLabelValueNew);

            // The grid comes first in the section, followed by the redeem-code and edit-cart
            // buttons.
            sectionLayout.Children.Add(checkoutGrid);

            // The command binds to AddRedeemCode on the templated parent's context. If no such
            // property exists, the binding leaves Command unset and the button does nothing.
            var redeemCode = new CustomButton { BackgroundColor = Color.Transparent, Style = GetResource("CustomButtonStyle") as Style, Text = Translate("Checkout_OrDoYouHaveARedeemCode") };
            redeemCode.SetBinding(CustomButton.CommandProperty, new TemplateBinding("BindingContext.AddRedeemCode"));
            sectionLayout.Children.Add(redeemCode);


            var editCheckout = new CustomButton
            {
                BackgroundColor = Color.Transparent
            };
            editCheckout.SetBinding(CustomButton.CommandProperty, new TemplateBinding("BindingContext.EditCart"));

            // These values are set before the style is assigned below, but they still win. Locally
            // set values take precedence over style setters, whatever order they are set in.
            editCheckout.HeightRequest = 72;
            editCheckout.ImageColor = (Color)GetResource("PrimaryTextColor");
            editCheckout.ResourceId = "Icons.icon__pen.svg";
            editCheckout.Style = GetResource("CustomButtonStyle") as Style;

            editCheckout.Text = Translate("Checkout_ChangeYourCart");

            editCheckout.TextColor = (Color)GetResource("PrimaryTextColor");
            sectionLayout.Children.Add(editCheckout);

            mainStyle.Children.Add(sectionLayout);

            // IsNotLoggedIn drives visibility directly with no converter, so the value must
            // convert to a bool for the prompt to hide or show.
            var loginToEnable = new LoginToEnableControl { Description = Translate("MyBrasaviaInfoShort"), ControlTemplate = GetResource("SimpleLoginToEnableControlTemplate") as ControlTemplate };
            loginToEnable.SetBinding(VisualElement.IsVisibleProperty, new TemplateBinding("BindingContext.IsNotLoggedIn"));
            mainStyle.Children.Add(loginToEnable);

            var deliverySection = new DeliverySection();
            // Rebinding the section's BindingContext to the Delivery object makes every binding
            // inside DeliverySection resolve against that object instead of the whole checkout
            // context.
            deliverySection.SetBinding(BindableObject.BindingContextProperty, new TemplateBinding("BindingContext.Delivery"));
            mainStyle.Children.Add(deliverySection);

            // The image is placed to the right of the text, and the button is the last child of
            // the outer stack, so it sits just above the safe-area margin.
            var nextStepButton = new CustomButton
            {
                ImagePosition = Button.ButtonContentLayout.ImagePosition.Right,
                ResourceId = "Icons.icon__arrow--chevron.svg",
                Style = GetResource("BottomCustomButtonStyle") as Style,
                Text = Translate("Checkout_ContinueAndPay")
            };
            nextStepButton.SetBinding(CustomButton.CommandProperty, new TemplateBinding("BindingContext.NextStepCommand"));
            mainStyle.Children.Add(nextStepButton);

            return mainStyle;
        }

        /// <summary>
        /// Looks the key up in the page's own resources first and then in the application's, so a
        /// page-level entry overrides an app-wide one with the same key. It returns null when
        /// neither has the key. Callers using "as Style" then get no style, while the (double) and
        /// (Color) casts throw.
        /// </summary>
        private object GetResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;

            // Application.Current can be null, and the null-conditional turns that into a skipped
            // lookup instead of an exception.
            var appResources = Application.Current?.Resources;
            if (appResources != null && appResources.TryGetValue(key, out value))
                return value;

            // Returning null lets "as" casts fall through quietly, but unboxing casts fail.
            return null;
        }

        /// <summary>
        /// Uses TranslateExtension from code by calling its markup-extension ProvideValue directly
        /// with a null service provider. The string cast yields null for a null result and throws
        /// InvalidCastException for any other non-string result.
        /// </summary>
        private static string Translate(string key)
        {
            return (string)((IMarkupExtension)new TranslateExtension { Text = key }).ProvideValue(null);
        }
    }
}
