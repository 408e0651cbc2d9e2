/*
 * Builds the list cell that shows one category search result. The page's data template calls the
 * cell factory, which lays out a grid with a title and parent-name text block above a thin
 * separator. Tapping the grid sends the bound category item to the collection view's SelectItem.
 * Label styles come from FindStyle, which checks the page's resources before the application's.
 */
using System.Reactive;
using System.Reactive.Linq;
using Xamarin.Forms;

using Brasavia.Mobile.App.Common;
using Brasavia.Mobile.App.Common.Behaviors;
using Brasavia.Mobile.App.Common.Controls;
using Brasavia.Mobile.App.Common.Effects;
using Brasavia.Mobile.App.Features.Search.Model;
using Brasavia.Mobile.App.Features.AppShell;
using Brasavia.Mobile.App.Features.Search.Categories;

namespace Brasavia.Mobile.App.Features.Search
{
    public partial class SearchProductsView : BaseContentPage<SearchProductsViewModel>
    {
        /// <summary>
        /// Each read of this property returns a new template; the factory runs once for every cell
        /// the list creates.
        /// </summary>
        private DataTemplate CategoryResultTemplate => new DataTemplate(CreateCategoryResultCell);

        private Cell CreateCategoryResultCell()
        {
            var cell = new CustomViewCell();
            cell.SetValue(CustomViewCell.HideSelectionProperty, true);

            // Row 0 (60 units) holds the text and row 1 (1 unit) the separator, so each cell is 61
            // units tall.
            var grid = new Grid
            {
                RowDefinitions =
                {
                    new RowDefinition { Height = new GridLength(60) },
                    new RowDefinition { Height = new GridLength(1) }
                }
            };
            // Tapped as the product rows are: the collection view's SelectItem gets the category.
            grid.SetBinding(TapCommandEffect.TapProperty, new Binding("BindingContext.SelectItem", source: SearchCollectionViewInstance));
            // "." makes the tap parameter the cell's own binding context, the category result
            // item.
            grid.SetBinding(TapCommandEffect.TapParameterProperty, new Binding("."));
            grid.SetValue(ViewEffect.TouchFeedbackColorProperty, (Color)FindTemplateResource("PressedColor"));

            var textStack = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Padding = new Thickness(16, 0, 16, 0)
            };
            Grid.SetRow(textStack, 0);

            // The fixed 24-unit height, one line and tail truncation keep long titles from
            // changing the 60-unit row.
            var titleLabel = new Label
            {
                HeightRequest = 24,
                LineBreakMode = LineBreakMode.TailTruncation,
                MaxLines = 1,
                Style = FindStyle("ArticleTitleLabelStyle")
            };
            titleLabel.SetBinding(Label.TextProperty, nameof(CategorySearchResultViewModel.Title));
            textStack.Children.Add(titleLabel);

            var parentLabel = new Label
            {
                LineBreakMode = LineBreakMode.TailTruncation,
                MaxLines = 1,
                Style = FindStyle("ArticleIdLabelStyle")
            };
            // The second line shows the category's parent name, also cut to one line.
            parentLabel.SetBinding(Label.TextProperty, nameof(CategorySearchResultViewModel.ParentName));
            textStack.Children.Add(parentLabel);

            grid.Children.Add(textStack);

            var separator = new BorderControl();
            Grid.SetRow(separator, 1);
            grid.Children.Add(separator);

            cell.View = grid;
            return cell;
        }

        /// <summary>
        /// Looks in the page's resources first, and then falls back to the application's resources.
        /// </summary>
        private Style FindStyle(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
            {
                // A resource found under this key that is not a Style throws an
                // InvalidCastException here.
                return (Style)value;
            }

            return (Style)Application.Current.Resources[key];
        }
    }
}
