/*
 * Builds the row template for the car parts category list. Each row is a grid holding the category
 * name, an arrow image and a divider, wrapped in a cell with selection highlighting hidden. The
 * name is bound once from the item's Name property.
 */
using Brasavia.Mobile.App.Common;
using Brasavia.Mobile.App.Common.Controls;
using Brasavia.Mobile.App.Common.Controls.Svg;
using Brasavia.Mobile.App.Features.Car.Find.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brasavia.Mobile.App.Features.Car.Find
{
    public partial class CarPartsFindView : LorderenBaseContentPage<CarPartsFindViewModel>
    {
        private DataTemplate LoadDataTemplate()
        {
            // The factory lambda runs each time a cell is created, so every row gets its own grid,
            // label, image and divider.
            return new DataTemplate(() =>
            {
                // The first row takes the remaining height for the content, and the second is one
                // unit tall for the divider. Column 0 takes the free width and column 1 sizes
                // itself to the arrow image.
                var grid = new Grid
                {
                    BackgroundColor = (Color)Application.Current.Resources["PrimaryColor"],
                    ColumnSpacing = 16,
                    HeightRequest = 97,
                    RowSpacing = 15,
                    ColumnDefinitions = {
                        new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star)},
                        new ColumnDefinition { Width = GridLength.Auto}
                    },
                    RowDefinitions =
                    {
                        new RowDefinition{ Height =  new GridLength(1, GridUnitType.Star) },
                        new RowDefinition{ Height =  new GridLength(1, GridUnitType.Absolute) },
                    },
                    Padding = new Thickness(0, 16, 0, 0)
                };

                // The label style comes from this page's resources, while the colors come from the
                // application resources.
                var label = new Label
                {
                    Margin = new Thickness(16, 0, 0, 0),
                    Style = (Style)Resources["LorderenTopCategoryLabelStyle"],
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    VerticalTextAlignment = TextAlignment.Center,
                    TextColor = (Color)Application.Current.Resources["PrimaryTextColor"],
                };
                Grid.SetRow(label, 0);
                Grid.SetColumn(label, 0);

                // With a OneTime binding, the text is read once from the bound item, so later
                // changes to Name do not update the label.
                label.SetBinding(Label.TextProperty, nameof(CarPartsCategoryItemViewModel.Name), BindingMode.OneTime);

                var svg = new CustomSvgImage
                {
                    Margin = new Thickness(0, 0, 16, 0),
                    Style = (Style)Application.Current.Resources["GoToButtonStyle"],
                };
                Grid.SetRow(svg, 0);
                Grid.SetColumn(svg, 1);

                var divider = new BorderControl();
                Grid.SetRow(divider, 1);
                Grid.SetColumn(divider, 0);
                // Spanning both columns lets the divider line run across the full row width.
                Grid.SetColumnSpan(divider, 2);

                grid.Children.Add(label);
                grid.Children.Add(svg);
                grid.Children.Add(divider);

                return new CustomViewCell
                {
                    HideSelection = true,
                    View = grid
                };
            });
        }
    }
}
