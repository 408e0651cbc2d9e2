/*
 * Builds the header rows for the grouped receipts list, one template for a header showing year and
 * month and one showing only the month. Each template creates a CustomViewCell whose labels bind
 * to the Year and Month properties of a ReceiptsListGroupViewModel. Label styles come from
 * FindStyle, which checks page resources before application resources.
 */
using Brasavia.Mobile.App.Common;
using Brasavia.Mobile.App.Features.AppShell;
using Brasavia.Mobile.App.Common.Controls;
using Brasavia.Mobile.App.Common.Controls.Panels;
using Brasavia.Mobile.App.Common.Controls.List;
using Brasavia.Mobile.App.Common.Controls.Navigation;
using Xamarin.Forms.Xaml.Diagnostics;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brasavia.Mobile.App.Features.Profile.Pages.Receipts
{
    public partial class ReceiptsView : BaseContentPage<ReceiptsViewModel>
    {
        private DataTemplate CreateYearHeaderTemplate()
        {
            // The factory runs for each header cell the list creates, so every cell gets its own
            // layout, labels and bindings.
            return new DataTemplate(() =>
            {
                var layout = new StackLayout
                {
                    HeightRequest = 134d,
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };

                // The border's 20 above and 40 below take 60 of the 134-unit row height.
                layout.Children.Add(new BorderControl
                {
                    Margin = new Thickness(0d, 20d, 0d, 40d)
                });

                var yearLabel = new Label
                {
                    Style = FindStyle("YearLabelStyle")
                };
                // The binding path resolves against the cell's BindingContext, so the group object
                // must expose Year and Month.
                yearLabel.SetBinding(Label.TextProperty, nameof(ReceiptsListGroupViewModel.Year));
                layout.Children.Add(yearLabel);

                var monthLabel = new Label
                {
                    Style = FindStyle("MonthLabelStyle")
                };
                monthLabel.SetBinding(Label.TextProperty, nameof(ReceiptsListGroupViewModel.Month));
                layout.Children.Add(monthLabel);

                var cell = new CustomViewCell
                {
                    Height = 134d
                };
                cell.SetValue(CustomViewCell.HideSelectionProperty, true);
                cell.View = layout;
                return cell;
            });
        }

        private DataTemplate CreateMonthHeaderTemplate()
        {
            return new DataTemplate(() =>
            {
                // The 20 top padding plus the 68 requested height gives the 88-unit cell height
                // set below.
                var layout = new StackLayout
                {
                    Padding = new Thickness(0d, 20d, 0d, 0d),
                    HeightRequest = 68d,
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };

                var monthLabel = new Label
                {
                    Style = FindStyle("MonthLabelStyle")
                };
                monthLabel.SetBinding(Label.TextProperty, nameof(ReceiptsListGroupViewModel.Month));
                layout.Children.Add(monthLabel);

                var cell = new CustomViewCell
                {
                    Height = 88d
                };
                cell.SetValue(CustomViewCell.HideSelectionProperty, true);
                cell.View = layout;
                return cell;
            });
        }

        private Style FindStyle(string key)
        {
            object value;
            // A key found at page level wins, even if application resources define the same key.
            if (Resources != null && Resources.TryGetValue(key, out value))
            {
                // A found resource that is not a Style gives null here, and application resources
                // are not checked.
                return value as Style;
            }

            var applicationResources = Application.Current?.Resources;
            if (applicationResources != null && applicationResources.TryGetValue(key, out value))
            {
                return value as Style;
            }

            // A null Style leaves the label with its default appearance.
            return null;
        }
    }
}
