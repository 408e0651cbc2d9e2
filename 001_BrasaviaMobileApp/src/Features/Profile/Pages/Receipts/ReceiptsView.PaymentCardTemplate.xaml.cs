/*
 * Builds the list-row template for a payment card on the receipts page. Each row shows a
 * credit-card icon next to the card's title and number, with a border control below it. Each row
 * also has a destructive remove entry in its context menu. That entry's command comes from the
 * page's view model, and its parameter is the row's own item, so the command receives the card the
 * row shows.
 */
namespace Brasavia.Mobile.App.Features.Profile.Pages.Receipts
{
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;
    using Brasavia.Mobile.App.Common;
    using Brasavia.Mobile.App.Common.Behaviors;
    using Brasavia.Mobile.App.Common.Controls;
    using Brasavia.Mobile.App.Common.Controls.Panels;
    using Brasavia.Mobile.App.Common.Controls.Svg;
    using Brasavia.Mobile.App.Common.Converters;
    using Brasavia.Mobile.App.Common.Service.Localization;
    using Brasavia.Mobile.App.Features.AppShell;
    using Brasavia.Mobile.App.Features.Profile.Controls.PaymentsDetails;

    public partial class ReceiptsView : BaseContentPage<ReceiptsViewModel>
    {
        private DataTemplate CreatePaymentCardTemplate()
        {
            // The factory runs for each cell the list creates, so every row gets its own controls
            // and menu item. It captures the page as this for the command binding.
            return new DataTemplate(() =>
            {
                var cell = new CustomViewCell();
                cell.SetValue(CustomViewCell.HideSelectionProperty, true);

                var removeItem = new MenuItem
                {
                    IsDestructive = true,
                    Text = (string)((IMarkupExtension)new TranslateExtension { Text = "Common_Remove" }).ProvideValue(null)
                };
                // The source is the page, because the row's binding context is the card item, not
                // the view model.
                removeItem.SetBinding(MenuItem.CommandProperty, new Binding("ViewModel.RemoveCard", source: this));
                // The path "." passes the whole bound card item as the command parameter.
                removeItem.SetBinding(MenuItem.CommandParameterProperty, new Binding("."));
                cell.ContextActions.Add(removeItem);

                var container = new StackLayout
                {
                    BackgroundColor = (Color)Application.Current.Resources["PrimaryColor"],
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };

                var cardRow = new StackLayout
                {
                    Padding = new Thickness(16d),
                    Orientation = StackOrientation.Horizontal,
                    Spacing = 16d
                };

                var cardIcon = new CustomSvgImage
                {
                    HeightRequest = 24d,
                    WidthRequest = 24d,
                    HorizontalOptions = LayoutOptions.Start,
                    VerticalOptions = LayoutOptions.Center
                };
                cardIcon.SetValue(CustomSvgImage.ResourceIdProperty, "Icons.icon__creditcard.svg");
                cardRow.Children.Add(cardIcon);

                var cardInfo = new HeaderWithValueControl();
                // OneTime reads Title and Number when the cell's binding context is set. Later
                // property changes on that item are not shown.
                cardInfo.SetBinding(HeaderWithValueControl.HeaderProperty, new Binding(nameof(PaymentCardControlViewModel.Title), BindingMode.OneTime));
                cardInfo.SetBinding(HeaderWithValueControl.ValueProperty, new Binding(nameof(PaymentCardControlViewModel.Number), BindingMode.OneTime));
                cardRow.Children.Add(cardInfo);

                container.Children.Add(cardRow);
                container.Children.Add(new BorderControl());

                cell.View = container;
                return cell;
            });
        }
    }
}
