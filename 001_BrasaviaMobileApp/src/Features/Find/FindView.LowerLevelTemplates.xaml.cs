/*
 * Builds, in code, the list-row cell templates for the third and fourth category levels of the
 * find view. Both levels share one grid layout: an indent column, the category title, and a thin
 * separator plus an arrow that appear only for expandable items. A border runs along the bottom.
 * The two levels differ only in indent width.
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
        /// Level 3 indents by 32 units and level 4 by 48, a step of 16 per level.
        /// </summary>
        private static object LoadLevel3DataTemplate() => LoadDataTemplate("32");

        // The row of FindView.xaml, indented one step further.
        private static object LoadLevel4DataTemplate() => LoadDataTemplate("48");

        /// <summary>
        /// The indent string is parsed like a XAML length, so "32" gives an absolute 32-wide column
        /// and "*" takes the remaining width. Each call builds new controls, so cells never share
        /// views.
        /// </summary>
        private static object LoadDataTemplate(string indent)
        {
            var root = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition {Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString(indent)},
                    new ColumnDefinition {Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("*")},
                    new ColumnDefinition {Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("1")},
                    new ColumnDefinition {Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("64")}
                },
                RowDefinitions =
                {
                    new RowDefinition {Height = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("64")},
                    new RowDefinition {Height = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("1")}
                }
            };

            var categoryTitle = new Label
            {
                Style = (Style)Application.Current.Resources["MediumSizeLabelStyle"],
                TextColor = (Color)Application.Current.Resources["BrasaviaBlackColor"],
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetRow(categoryTitle, 0);
            Grid.SetColumn(categoryTitle, 1);
            // A OneTime binding reads Name once, when the cell gets its binding context, and
            // ignores later change notifications.
            categoryTitle.SetBinding(Label.TextProperty,
                new Binding(nameof(CategoryListItemViewModel.Name), BindingMode.OneTime));

            var separatorLine = new BoxView
            {
                BackgroundColor = (Color)Application.Current.Resources["SeparatorColor"],
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetRow(separatorLine, 0);
            Grid.SetColumn(separatorLine, 2);
            // Non-expandable rows hide both the separator and the arrow, but columns 2 and 3 keep
            // their fixed 1 and 64 widths, so titles stay aligned.
            separatorLine.SetBinding(BoxView.IsVisibleProperty,
                new Binding(nameof(CategoryListItemViewModel.IsExpandable), BindingMode.OneTime));

            var arrow = new CategoryItemArrow();
            Grid.SetRow(arrow, 0);
            Grid.SetColumn(arrow, 3);
            arrow.SetBinding(VisualElement.IsVisibleProperty,
                new Binding(nameof(CategoryListItemViewModel.IsExpandable), BindingMode.OneTime));

            var bottomLine = new Common.Controls.BorderControl();
            Grid.SetRow(bottomLine, 1);
            Grid.SetColumn(bottomLine, 0);
            // Spanning all four columns, including the indent, makes the bottom border run the
            // full row width.
            Grid.SetColumnSpan(bottomLine, 4);

            root.Children.Add(categoryTitle);
            root.Children.Add(separatorLine);
            root.Children.Add(arrow);
            root.Children.Add(bottomLine);

            var viewCell = new CustomViewCell {View = root, HideSelection = true};

            return viewCell;
        }
    }
}
