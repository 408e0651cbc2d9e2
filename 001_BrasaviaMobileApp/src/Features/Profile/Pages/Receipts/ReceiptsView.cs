/*
 * Builds the header cell for each receipt group in the page's grouped list: a fixed-height cell
 * with selection highlighting hidden, showing the group's year above its month.
 */
using Brasavia.Mobile.App.Common;
using Brasavia.Mobile.App.Common.Controls;
using Xamarin.Forms;

namespace Brasavia.Mobile.App.Features.Profile.Pages.Receipts {
    public partial class ReceiptsView : BaseContentPage<ReceiptsViewModel> {
        private static DataTemplate CreateGroupHeaderTemplate() {
            // The lambda runs for each header the list creates, so every group gets its own labels
            // bound to that group.
            return new DataTemplate (() => {
                var customViewCell = new CustomViewCell ();
                customViewCell.Height = 100.0;
                customViewCell.SetValue (CustomViewCell.HideSelectionProperty, true);

                // Matches the cell's 100 height so the header content fills the row.
                var stackLayout = new StackLayout {
                    HeightRequest = 100.0,
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };

                var yearLabel = new Label {
                    Margin = new Thickness (16.0, 24.0, 0.0, 0.0)
                };
                // The style is looked up by key at runtime.
                yearLabel.SetDynamicResource (VisualElement.StyleProperty, "YearLabelStyle");
                // Binds to the group, which is the cell's binding context.
                yearLabel.SetBinding (Label.TextProperty, nameof (ReceiptsListGroupViewModel.Year));
                stackLayout.Children.Add (yearLabel);

                var monthLabel = new Label ();
                monthLabel.SetDynamicResource (VisualElement.StyleProperty, "MonthLabelStyle");
                monthLabel.SetBinding (Label.TextProperty, nameof (ReceiptsListGroupViewModel.Month));
                stackLayout.Children.Add (monthLabel);

                customViewCell.View = stackLayout;
                return customViewCell;
            });
        }
    }
}
