/*
 * Builds in code the row view for one product in the search results list. Each row is a tappable
 * grid with a fixed-size image on the left, a title and article-id text stack beside it, and a
 * thin separator underneath. The row binds to its product item, but a tap runs the SelectItem
 * command of the collection view's binding context, with the tapped item as parameter. Styles and
 * colors come from the page's resources first, then from the application's.
 */
using Xamarin.Forms;
using Brasavia.Mobile.App.Common;
using Brasavia.Mobile.App.Common.Controls;
using Brasavia.Mobile.App.Common.Controls.Image;
using Brasavia.Mobile.App.Common.Effects;
using Brasavia.Mobile.App.Features.Product.Item;

namespace Brasavia.Mobile.App.Features.Search
{
    public partial class SearchProductsView : BaseContentPage<SearchProductsViewModel>
    {
        private object LoadProductItemTemplate()
        {
            var grid = new Grid();
            // The binding source is the collection view, so the path reaches the page-level view
            // model instead of the row's own item.
            grid.SetBinding(TapCommandEffect.TapProperty, new Binding("BindingContext.SelectItem", source: SearchCollectionViewInstance));
            // The path "." passes the row's whole bound item as the command parameter.
            grid.SetBinding(TapCommandEffect.TapParameterProperty, new Binding("."));
            grid.SetValue(ViewEffect.TouchFeedbackColorProperty, (Color)FindTemplateResource("PressedColor"));

            // Five columns: a 16-unit margin, the 44-unit image column, a 16-unit gap, the
            // remaining width for text, and a 16-unit margin. Row 0 holds the 60-unit content and
            // row 1 is the 1-unit separator.
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(16) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(44) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(16) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(16) });
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(60) });
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1) });

            var image = new CustomImage();
            Grid.SetRow(image, 0);
            Grid.SetColumn(image, 1);
            image.SetValue(Xamarin.Forms.Image.AspectProperty, Aspect.AspectFit);
            image.HeightRequest = 44;
            image.SetBinding(CustomImage.SourceProperty, new Binding(nameof(ProductItemViewModel.Image)));
            image.Style = (Style)FindTemplateResource("ImageStyle");
            image.VerticalOptions = LayoutOptions.Center;
            image.WidthRequest = 44;
            grid.Children.Add(image);

            var textStack = new StackLayout();
            Grid.SetRow(textStack, 0);
            Grid.SetColumn(textStack, 3);
            textStack.VerticalOptions = LayoutOptions.CenterAndExpand;

            // One line, with overflow cut at the end, so long titles never grow the fixed 60-unit
            // row.
            var titleLabel = new Label
            {
                HeightRequest = 24,
                LineBreakMode = LineBreakMode.TailTruncation,
                MaxLines = 1,
                Style = (Style)FindTemplateResource("ArticleTitleLabelStyle")
            };
            titleLabel.SetBinding(Label.TextProperty, new Binding(nameof(ProductItemViewModel.Title)));
            textStack.Children.Add(titleLabel);

            var articleIdLabel = new Label
            {
                MaxLines = 1,
                Style = (Style)FindTemplateResource("ArticleIdLabelStyle")
            };
            articleIdLabel.SetBinding(Label.TextProperty, new Binding(nameof(ProductItemViewModel.ArticleIdText)));
            textStack.Children.Add(articleIdLabel);

            grid.Children.Add(textStack);

            var border = new BorderControl();
            Grid.SetRow(border, 1);
            Grid.SetColumn(border, 0);
            // Spanning all five columns makes the separator run the full row width, margins
            // included.
            Grid.SetColumnSpan(border, 5);
            grid.Children.Add(border);

            return grid;
        }

        /// <summary>
        /// When a key is defined both on the page and in the application, the page's value wins. A
        /// key found in neither dictionary is not handled here.
        /// </summary>
        private object FindTemplateResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
            {
                return value;
            }

            return Application.Current.Resources[key];
        }
    }
}
