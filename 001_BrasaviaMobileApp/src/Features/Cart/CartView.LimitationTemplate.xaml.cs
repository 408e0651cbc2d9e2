/*
 * Builds, in code, the data template for a cart limitation notice: a centered stack holding an
 * info icon, a wrapped italic label and a read-more link button. Each control is bound to the
 * rendered item's Text, ReadMore or ReadMoreUrl properties. Styles, colors, sizes and converters
 * come from FindResource, which checks the page's own resources before the application-wide
 * dictionary. The factory lambda builds a new set of controls whenever the template is
 * instantiated.
 */
using Brasavia.Mobile.App.Common;
using Brasavia.Mobile.App.Common.Commands;
using Brasavia.Mobile.App.Common.Controls;
using Brasavia.Mobile.App.Common.Controls.Svg;
using Brasavia.Mobile.App.Common.Service.Localization;
using Brasavia.Mobile.App.Features.Store;
using GalaSoft.MvvmLight.Command;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brasavia.Mobile.App.Features.Cart
{
    public partial class CartView : BaseContentPage<CartViewModel>
    {
        private DataTemplate CreateCartLimitationTemplate()
        {
            return new DataTemplate(() =>
            {
                var layout = new StackLayout
                {
                    Margin = new Thickness(16d, 16d, 16d, 16d)
                };

                var infoIcon = new CustomSvgImage
                {
                    HeightRequest = 24d,
                    WidthRequest = 24d,
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center
                };
                // Icon and label both take their visibility from Text through the same
                // StringToBoolConverter resource, so they appear or hide together.
                infoIcon.SetBinding(VisualElement.IsVisibleProperty, new Binding("Text", converter: (IValueConverter)FindResource("StringToBoolConverter")));
                infoIcon.SetValue(CustomSvgImage.ResourceIdProperty, "Icons.icon__info.svg");
                layout.Children.Add(infoIcon);

                var limitationLabel = new Label
                {
                    Margin = new Thickness(0d, 8d, 0d, 0d),
                    HorizontalOptions = LayoutOptions.Center,
                    HorizontalTextAlignment = TextAlignment.Center,
                    LineBreakMode = LineBreakMode.WordWrap,
                    LineHeight = 1.3,
                    Style = (Style)FindResource("NormalSizeAndItalicLabelStyle"),
                    TextColor = (Color)FindResource("SecondaryTextColor")
                };
                limitationLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("Text", converter: (IValueConverter)FindResource("StringToBoolConverter")));
                limitationLabel.SetBinding(Label.TextProperty, new Binding("Text"));
                layout.Children.Add(limitationLabel);

                var readMoreButton = new CustomButton();
                readMoreButton.SetBinding(CustomButton.CommandProperty, new Binding("ReadMore"));
                readMoreButton.HeightRequest = (double)FindResource("SmallControlSize");
                // The button's visibility follows ReadMoreUrl rather than Text, so it can show or
                // hide independently of the icon and label.
                readMoreButton.SetBinding(VisualElement.IsVisibleProperty, new Binding("ReadMoreUrl", converter: (IValueConverter)FindResource("StringToBoolConverter")));
                readMoreButton.SetValue(CustomButton.ResourceIdProperty, "Icons.icon__arrow--right--2.svg");
                readMoreButton.Style = (Style)FindResource("LinkButtonStyle");
                // The caption is resolved once, when the template builds, by calling ProvideValue
                // with a null service provider, so it is a fixed string and not a live binding.
                readMoreButton.Text = (string)((IMarkupExtension)new TranslateExtension { Text = "Common_ReadMore" }).ProvideValue(null);
                layout.Children.Add(readMoreButton);

                return layout;
            });
        }

        private object FindResource(string key)
        {
            // Page-level resources take precedence over application ones with the same key.
            if (Resources != null && Resources.TryGetValue(key, out var value))
            {
                return value;
            }

            // A key found in neither dictionary makes this indexer throw, and the cast at the call
            // site fails if the value has the wrong type.
            return Application.Current.Resources[key];
        }
    }
}
