/*
 * Builds the receipts page's list template, where each cell shows an add-payment-card view inside
 * a shadowed stack on a grey grid, with selection highlighting hidden. Colours and styles are
 * looked up in the page's own resources first, then in the application's.
 */
using Brasavia.Mobile.App.Common;
using Brasavia.Mobile.App.Common.Controls;
using Brasavia.Mobile.App.Features.Profile.Controls.PaymentsDetails;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brasavia.Mobile.App.Features.Profile.Pages.Receipts
{
    public partial class ReceiptsView : BaseContentPage<ReceiptsViewModel>
    {
        private DataTemplate CreateAddPaymentCardTemplate()
        {
            // The list calls this factory for each cell it creates, so every cell gets its own
            // views and fresh resource lookups.
            return new DataTemplate(() =>
            {
                var cell = new CustomViewCell();
                cell.SetValue(CustomViewCell.HideSelectionProperty, true);

                var grid = new Grid
                {
                    BackgroundColor = (Color)FindStaticResource("BrasaviaGreyLight2Color")
                };

                var stack = new StackLayout
                {
                    Margin = new Thickness(0, 0, 0, 28),
                    Style = (Style)FindStaticResource("StackLayoutWithShadow")
                };

                var addPaymentCard = new AddPaymentCardView
                {
                    BackgroundColor = (Color)FindStaticResource("PrimaryColor")
                };

                stack.Children.Add(addPaymentCard);
                grid.Children.Add(stack);
                cell.View = grid;
                return cell;
            });
        }

        private object FindStaticResource(string key)
        {
            // The page may have no resource dictionary, so it is checked for null before the
            // lookup.
            if (Resources != null && Resources.TryGetValue(key, out var value))
            {
                return value;
            }

            // If the page lacks the key, fall back to the application-wide resources.
            return Application.Current.Resources[key];
        }
    }
}
