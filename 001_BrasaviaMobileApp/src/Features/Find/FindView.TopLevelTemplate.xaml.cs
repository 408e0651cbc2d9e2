/*
 * Builds the Find category list cell in code rather than XAML: a DataTemplate wraps a factory that
 * constructs a complete cell on each call. Each cell is a grid holding a bound color strip, a
 * bound name label, a chevron icon and a full-width divider row. Styles and colors come from a
 * lookup that checks page resources first, then application resources, and throws when neither has
 * the key.
 */
using System;
using Brasavia.Mobile.App.Common;
using Brasavia.Mobile.App.Common.Controls;
using Brasavia.Mobile.App.Common.Controls.Svg;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Brasavia.Mobile.App.Features.Find
{
    public partial class FindView : BaseContentPage<FindViewModel>
    {
        private DataTemplate CreateCategoryItemTemplate()
        {
            // The template calls CreateCategoryCell whenever the list needs a new cell, so cells
            // never share controls or name scopes.
            return new DataTemplate(CreateCategoryCell);
        }

        private object CreateCategoryCell()
        {
            var cell = new CustomViewCell();
            // A fresh scope per cell lets every cell register the same "ColorBox" name without
            // clashing.
            INameScope nameScope = new NameScope();
            NameScope.SetNameScope(cell, nameScope);
            cell.SetValue(CustomViewCell.HideSelectionProperty, true);

            var grid = new Grid();
            // Columns are 24 units for the color strip, the remaining width for the name and 64
            // for the chevron; the 1-unit second row holds the divider.
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(24) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(64) });
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(64) });
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1) });

            var colorBox = new BoxView
            {
                StyleId = "ColorBox",
                Margin = new Thickness(16, 0, 0, 0),
                HeightRequest = 32,
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = 8
            };
            nameScope.RegisterName("ColorBox", colorBox);
            Grid.SetRow(colorBox, 0);
            Grid.SetColumn(colorBox, 0);
            // OneTime reads XamColor when the binding context is applied; later property changes
            // on the same item are not reflected.
            colorBox.SetBinding(VisualElement.BackgroundColorProperty, new Binding("XamColor", BindingMode.OneTime));
            grid.Children.Add(colorBox);

            var label = new Label
            {
                Margin = new Thickness(16, 0, 0, 0),
                Style = (Style)FindResource("LargeSizeAndBoldLabelStyle")
            };
            Grid.SetRow(label, 0);
            Grid.SetColumn(label, 1);
            label.SetBinding(Label.TextProperty, new Binding("Name", BindingMode.OneTime));
            label.TextColor = (Color)FindResource("BrasaviaBlackColor");
            label.VerticalOptions = LayoutOptions.Center;
            grid.Children.Add(label);

            var arrowChevronRight = new CustomSvgImage
            {
                HeightRequest = 16,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = 16
            };
            Grid.SetRow(arrowChevronRight, 0);
            Grid.SetColumn(arrowChevronRight, 2);
            arrowChevronRight.SetValue(CustomSvgImage.ResourceIdProperty, "Icons.icon__arrow--chevron.svg");
            grid.Children.Add(arrowChevronRight);

            var border = new BorderControl();
            Grid.SetRow(border, 1);
            Grid.SetColumn(border, 0);
            // Spanning all three columns makes the divider run the full cell width.
            Grid.SetColumnSpan(border, 3);
            grid.Children.Add(border);

            cell.View = grid;
            return cell;
        }

        private object FindResource(string key)
        {
            // Page-level entries win over application entries with the same key.
            if (Resources != null && Resources.TryGetValue(key, out var value))
            {
                return value;
            }

            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
            {
                return value;
            }

            // Reached when neither dictionary has the key, so a misspelled style or color key
            // fails while the cell is being built.
            throw new ArgumentException($"StaticResource not found for key {key}");
        }
    }
}
