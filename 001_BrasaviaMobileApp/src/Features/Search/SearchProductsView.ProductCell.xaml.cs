/*
 * Builds, in code, a list cell for one product search result: a two-row grid with a 44-unit image
 * and a title/article-id text stack in the first row, and a BorderControl stretched across the
 * 1-unit second row. Controls bind to ProductItemViewModel members through the cell's binding
 * context. FindStyle resolves each named style by searching the control and its intended
 * containers, then parentValues, then application resources. It throws when a key is not found.
 */
using System.Collections.Generic;
using System.Linq;
using Brasavia.Mobile.App.Common;
using Brasavia.Mobile.App.Common.Controls;
using Brasavia.Mobile.App.Common.Controls.Image;
using Brasavia.Mobile.App.Features.Product.Item;
using Xamarin.Forms;

namespace Brasavia.Mobile.App.Features.Search
{
    public partial class SearchProductsView : BaseContentPage<SearchProductsViewModel>
    {
        private sealed partial class ProductCellTemplate
        {
            /// <summary>
            /// Extra resource scopes searched after each control's own containers. They must be
            /// assigned before LoadDataTemplate runs, because Concat rejects a null sequence.
            /// </summary>
            internal object[] parentValues;

            internal object LoadDataTemplate()
            {
                var cell = new CustomViewCell();
                var grid = new Grid();
                var productImage = new CustomImage();
                var textStack = new StackLayout();
                var titleLabel = new Label();
                var articleIdLabel = new Label();
                var border = new BorderControl();

                cell.SetValue(CustomViewCell.HideSelectionProperty, true);

                // Widths sum to 16+44+16+*+16: the image sits in a fixed 44 column with 16 of
                // padding on each side, and the text takes whatever width remains.
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = 16 });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = 44 });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = 16 });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = 16 });
                // Row 0 holds the 60-high content and row 1 a 1-high strip for the border.
                grid.RowDefinitions.Add(new RowDefinition { Height = 60 });
                grid.RowDefinitions.Add(new RowDefinition { Height = 1 });

                Grid.SetRow(productImage, 0);
                Grid.SetColumn(productImage, 1);
                productImage.SetValue(Xamarin.Forms.Image.AspectProperty, Aspect.AspectFit);
                productImage.HeightRequest = 44;
                productImage.SetBinding(CustomImage.SourceProperty, nameof(ProductItemViewModel.Image));
                // Containers are passed innermost first, since the image is not yet added to the
                // grid. For example, a key defined on both grid and cell resolves to the grid's
                // copy.
                productImage.Style = FindStyle("ImageStyle", productImage, grid, cell);
                productImage.VerticalOptions = LayoutOptions.Center;
                productImage.WidthRequest = 44;
                grid.Children.Add(productImage);

                Grid.SetRow(textStack, 0);
                Grid.SetColumn(textStack, 3);
                textStack.VerticalOptions = LayoutOptions.CenterAndExpand;

                titleLabel.HeightRequest = 24;
                titleLabel.LineBreakMode = LineBreakMode.TailTruncation;
                titleLabel.MaxLines = 1;
                titleLabel.Style = FindStyle("ArticleTitleLabelStyle", titleLabel, textStack, grid, cell);
                titleLabel.SetBinding(Label.TextProperty, nameof(ProductItemViewModel.Title));
                textStack.Children.Add(titleLabel);

                articleIdLabel.MaxLines = 1;
                articleIdLabel.Style = FindStyle("ArticleIdLabelStyle", articleIdLabel, textStack, grid, cell);
                articleIdLabel.SetBinding(Label.TextProperty, nameof(ProductItemViewModel.ArticleIdText));
                textStack.Children.Add(articleIdLabel);

                grid.Children.Add(textStack);

                Grid.SetRow(border, 1);
                Grid.SetColumn(border, 0);
                // Spanning all five columns lets the border cover the full width, including the
                // padding columns.
                Grid.SetColumnSpan(border, 5);
                grid.Children.Add(border);

                cell.View = grid;
                return cell;
            }

            private Style FindStyle(string key, params object[] targets)
            {
                // The first scope that defines the key wins, so nearer scopes shadow outer ones.
                foreach (var element in targets.Concat(parentValues))
                {
                    // Only VisualElement and Application expose Resources; any other object is
                    // skipped.
                    var resources = (element as VisualElement)?.Resources ?? (element as Application)?.Resources;
                    if (resources != null && resources.TryGetValue(key, out var value))
                    {
                        // The cast throws InvalidCastException if the resource under this key is
                        // not a Style.
                        return (Style)value;
                    }
                }

                // This is the final fallback, checked only after every explicit scope misses.
                var application = Application.Current;
                if (application != null && application.Resources != null && application.Resources.TryGetValue(key, out var applicationValue))
                {
                    return (Style)applicationValue;
                }

                throw new KeyNotFoundException($"StaticResource not found for key {key}");
            }
        }
    }
}
