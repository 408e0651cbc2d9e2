/*
 * Builds in code the visual tree for one receipt row: a 72-unit cell with its selection highlight
 * hidden, holding a five-column, six-row grid. A round badge with a file icon fills the left
 * column. The wide star column shows the store name and grand total on one line, with the purchase
 * date below. Text comes from one-time bindings to StoreName, GrandTotal and PurchaseDate on the
 * cell's binding context. Colors and label styles are dynamic resources, so they follow resource
 * changes.
 */
using Brasavia.Mobile.App.Common;
using Brasavia.Mobile.App.Common.Controls;
using Brasavia.Mobile.App.Common.Controls.Svg;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brasavia.Mobile.App.Features.Profile.Pages.Receipts
{
    public partial class ReceiptsView : BaseContentPage<ReceiptsViewModel>
    {
        private sealed partial class ReceiptCellTemplate
        {
            /// <summary>
            /// Each call builds a new set of controls and caches nothing, so no two rows share any
            /// view.
            /// </summary>
            internal object LoadDataTemplate()
            {
                var cell = new CustomViewCell();
                cell.Height = 72d;
                cell.SetValue(CustomViewCell.HideSelectionProperty, true);

                var layout = new Grid();
                // Columns are a 16 gutter, a 48 icon column matching the badge, an 8 gap, the text
                // column taking the remaining width, and a closing 16 gutter.
                layout.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(16) });
                layout.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(48) });
                layout.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(8) });
                layout.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                layout.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(16) });
                // Row heights sum to 4+20+0+20+4+24 = 72, equal to the cell height. Row 2 has zero
                // height, so rows 1 and 3 sit directly on top of each other.
                layout.RowDefinitions.Add(new RowDefinition { Height = new GridLength(4) });
                layout.RowDefinitions.Add(new RowDefinition { Height = new GridLength(20) });
                layout.RowDefinitions.Add(new RowDefinition { Height = new GridLength(0) });
                layout.RowDefinitions.Add(new RowDefinition { Height = new GridLength(20) });
                layout.RowDefinitions.Add(new RowDefinition { Height = new GridLength(4) });
                layout.RowDefinitions.Add(new RowDefinition { Height = new GridLength(24) });

                var iconGrid = new Grid();
                Grid.SetRow(iconGrid, 0);
                // Rows 0 to 4 add up to 4+20+0+20+4 = 48, the same as the badge, so the badge fits
                // the span exactly.
                Grid.SetRowSpan(iconGrid, 5);
                Grid.SetColumn(iconGrid, 1);

                // A corner radius of 24 is half of the 48 size, so the box renders as a circle.
                var badge = new BoxView
                {
                    Margin = new Thickness(0d),
                    CornerRadius = new CornerRadius(24),
                    HeightRequest = 48d,
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center,
                    WidthRequest = 48d
                };
                badge.SetDynamicResource(VisualElement.BackgroundColorProperty, "BrasaviaBlueLight2Color");
                iconGrid.Children.Add(badge);

                var icon = new CustomSvgImage();
                // The icon grid has a single cell, so the badge and icon overlap there. Because
                // the icon is added after the badge, it draws on top of it, centered.
                Grid.SetColumn(icon, 0);
                icon.SetDynamicResource(CustomSvgImage.ForegroundColorProperty, "BrasaviaBlueLightColor");
                icon.HeightRequest = 24d;
                icon.HorizontalOptions = LayoutOptions.Center;
                icon.SetValue(CustomSvgImage.ResourceIdProperty, "Icons.icon__file.svg");
                icon.VerticalOptions = LayoutOptions.Center;
                icon.WidthRequest = 24d;
                iconGrid.Children.Add(icon);
                layout.Children.Add(iconGrid);

                var headerLine = new StackLayout
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Orientation = StackOrientation.Horizontal
                };
                Grid.SetRow(headerLine, 1);
                Grid.SetColumn(headerLine, 3);

                // StartAndExpand lets the name take the free width beside the total. When the name
                // is too long, tail truncation shortens it.
                var storeNameLabel = new Label
                {
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    LineBreakMode = LineBreakMode.TailTruncation
                };
                storeNameLabel.SetDynamicResource(VisualElement.StyleProperty, "NormalMediumSizeAndBoldLabelStyle");
                storeNameLabel.SetBinding(Label.TextProperty, new Binding("StoreName", BindingMode.OneTime));
                headerLine.Children.Add(storeNameLabel);

                // The 16 left margin keeps a gap between a long store name and the total.
                var totalLabel = new Label
                {
                    Margin = new Thickness(16d, 0d, 0d, 0d),
                    HorizontalOptions = LayoutOptions.End,
                    HorizontalTextAlignment = TextAlignment.End
                };
                totalLabel.SetDynamicResource(VisualElement.StyleProperty, "NormalMediumSizeAndBoldLabelStyle");
                totalLabel.SetBinding(Label.TextProperty, new Binding("GrandTotal", BindingMode.OneTime));
                headerLine.Children.Add(totalLabel);
                layout.Children.Add(headerLine);

                var dateLabel = new Label
                {
                    LineBreakMode = LineBreakMode.NoWrap
                };
                // Nothing is placed in row 5, so its 24 units stay as space below the date.
                Grid.SetRow(dateLabel, 3);
                Grid.SetColumn(dateLabel, 3);
                dateLabel.SetDynamicResource(VisualElement.StyleProperty, "NormalSizeLabelStyle");
                dateLabel.SetBinding(Label.TextProperty, new Binding("PurchaseDate", BindingMode.OneTime));
                dateLabel.VerticalOptions = LayoutOptions.Center;
                layout.Children.Add(dateLabel);

                cell.View = layout;
                return cell;
            }
        }
    }
}
