/*
 * Builds in code the list cell for second-level category rows on the find page: a grid with four
 * columns and three rows, whose top spacer, name, separator and arrow bind to a
 * CategoryListItemViewModel. Colors and styles come from a lookup that tries the page's resources
 * first and then the application's.
 */
using Brasavia.Mobile.App.Common;
using Brasavia.Mobile.App.Common.Controls;
using Brasavia.Mobile.App.Features.Find.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brasavia.Mobile.App.Features.Find
{
    public partial class FindView : BaseContentPage<FindViewModel>
    {
        /// <summary>
        /// Looks up a key in the page's own dictionary first, so a page-level entry overrides an
        /// application-wide one of the same key.
        /// </summary>
        object GetStaticResource(string key)
        {
            // The null check lets the page work with no dictionary of its own and go straight to
            // the application dictionary.
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;

            return Application.Current.Resources[key];
        }

        object LoadLevel2DataTemplate()
        {
            var cell = new CustomViewCell();
            cell.HideSelection = true;

            // Columns are a 16-unit gutter, the name taking the rest, a 1-unit separator and a
            // 64-unit arrow area. Rows are the auto-sized top spacer, the 64-unit content row and
            // a 1-unit bottom border.
            var grid = new Grid
            {
                ColumnDefinitions = new ColumnDefinitionCollection
                {
                    new ColumnDefinition
                    {
                        Width = 16
                    },
                    new ColumnDefinition
                    {
                        Width = GridLength.Star
                    },
                    new ColumnDefinition
                    {
                        Width = 1
                    },
                    new ColumnDefinition
                    {
                        Width = 64
                    }
                },
                RowDefinitions = new RowDefinitionCollection
                {
                    new RowDefinition
                    {
                        Height = GridLength.Auto
                    },
                    new RowDefinition
                    {
                        Height = 64.0
                    },
                    new RowDefinition
                    {
                        Height = 1
                    }
                }
            };

            var topSpacer = new ContentView
            {
                BackgroundColor = (Color)GetStaticResource("PageBackgroundColor"),
                Padding = new Thickness(0, 15, 0, 0),
                Content = new BorderControl()
            };

            // The spacer shows only when the previous sibling is expanded. That adds a 15-unit gap
            // and a border above this row.
            topSpacer.SetBinding(VisualElement.IsVisibleProperty, new Binding(path: $"{nameof(CategoryListItemViewModel.PreviousSiblingExpanded)}"));

            // The arguments are left, right, top, bottom, so the spacer spans columns 0 to 3 of
            // row 0.
            grid.Children.Add(topSpacer, 0, 4, 0, 1);

            var categoryNameLabel = new Label
            {
                Style = GetStaticResource("LargeSizeAndBoldLabelStyle") as Style,
                TextColor = (Color)GetStaticResource("BrasaviaBlackColor"),
                VerticalOptions = LayoutOptions.Center
            };

            // OneTime reads the name when the cell gets its binding context; later changes on the
            // item are not shown.
            categoryNameLabel.SetBinding(Label.TextProperty, new Binding(path: $"{nameof(CategoryListItemViewModel.Name)}", mode: BindingMode.OneTime));

            grid.Children.Add(categoryNameLabel, 1, 1);

            var separator = new BoxView
            {
                BackgroundColor = (Color)GetStaticResource("SeparatorColor"), 
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            // The separator and the arrow share the IsExpandable binding, so an item that cannot
            // expand shows neither.
            separator.SetBinding(VisualElement.IsVisibleProperty, new Binding(path: nameof(CategoryListItemViewModel.IsExpandable), mode: BindingMode.OneTime));

            grid.Children.Add(separator, 2, 1);

            var categoryItemArrow = new CategoryItemArrow();

            categoryItemArrow.SetBinding(VisualElement.IsVisibleProperty, new Binding(path: nameof(CategoryListItemViewModel.IsExpandable), mode: BindingMode.OneTime));

            grid.Children.Add(categoryItemArrow, 3, 1);

            var bottomSpacer = new BorderControl();

            // Spans all four columns in the 1-unit last row, drawing the row's bottom border.
            grid.Children.Add(bottomSpacer, 0, 4, 2, 3);
            
            cell.View = grid;
            return cell;
        }
    }
}
