/*
 * Builds the group header cells for a list. Each header is a bold label bound to an item's Header,
 * with a one-unit border line below it, placed in a DraggableViewCell that is marked not
 * draggable. The label's style is looked up first in the page's resources and then in the
 * application's.
 */
using Brasavia.Mobile.App.Common;
using Brasavia.Mobile.App.Common.Controls;
using Xamarin.Forms;

namespace Brasavia.Mobile.App.Features.Profile.Pages
{
    public partial class HomeSettingsView : BaseContentPage<HomeSettingsViewModel>
    {
        private DataTemplate CreateHeaderTemplate()
        {
            // The factory runs once per header cell, so each header gets its own label, border and
            // layout.
            return new DataTemplate(() =>
            {
                var label = new Label
                {
                    Margin = new Thickness(16, 0),
                    VerticalOptions = LayoutOptions.CenterAndExpand
                };
                // If neither dictionary has this key, the lookup returns null and the label keeps
                // its default style.
                label.Style = FindStaticResource("NormalSizeAndBoldLabelStyle") as Style;
                // The binding path resolves against each header's binding context, which needs a
                // Header property.
                label.SetBinding(Label.TextProperty, new Binding(nameof(FakeGroupedListItem.Header)));

                var borderControl = new BorderControl
                {
                    HeightRequest = 1
                };

                var stackLayout = new StackLayout
                {
                    BackgroundColor = Color.Transparent
                };
                stackLayout.Children.Add(label);
                stackLayout.Children.Add(borderControl);

                var draggableViewCell = new DraggableViewCell();
                // Setting the flag to false keeps this header cell out of dragging.
                draggableViewCell.SetValue(DraggableViewCell.IsDraggableProperty, false);
                draggableViewCell.View = stackLayout;
                return draggableViewCell;
            });
        }

        /// <summary>
        /// The page's own dictionary is searched first, so a page-level key overrides an
        /// application-wide key with the same name. The method returns null when neither has it.
        /// </summary>
        private object FindStaticResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
            {
                return value;
            }
            // The null-conditional operator avoids an exception when there is no current
            // application.
            var applicationResources = Application.Current?.Resources;
            if (applicationResources != null && applicationResources.TryGetValue(key, out value))
            {
                return value;
            }
            return null;
        }
    }
}
