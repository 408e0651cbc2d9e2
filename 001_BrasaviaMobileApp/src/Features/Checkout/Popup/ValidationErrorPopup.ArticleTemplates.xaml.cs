/*
 * Builds two data templates for the popup's article rows, both stacking an article item control
 * with a border bound to the row's IsNotLastItem, so the final row draws no separator; one yields
 * a bare grid, the other wraps the same grid in a list cell.
 */
namespace Brasavia.Mobile.App.Features.Checkout.Popup
{
    using Common.Controls;
    using Common.Controls.Popup;
    using Common.Extensions;
    using Common.Service.Localization;
    using Item;
    using Xamarin.CommunityToolkit.Markup;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;
    using IosCell = Xamarin.Forms.PlatformConfiguration.iOSSpecific.Cell;

    public partial class ValidationErrorPopup : BasePopupPage<ValidationErrorPopupViewModel>
    {
        #region Templates
        /// <summary>
        /// The getter has no backing field, so each read constructs a new DataTemplate.
        /// </summary>
        private static DataTemplate ArticleItemTemplate => new DataTemplate(() =>
        {
            var grid = new Grid();
            // A headless layout groups its children without creating a native view of its own.
            CompressedLayout.SetIsHeadless(grid, true);
            grid.Children.Add(new CheckoutOverviewArticleItemControl());
            grid.Children.Add(new ItemBorderControl()
                .Bind(VisualElement.IsVisibleProperty, nameof(CheckoutOverviewArticleItemViewModel.IsNotLastItem)));
            return grid;
        });

        private static DataTemplate ArticleCellTemplate => new DataTemplate(() =>
        {
            var cell = new CustomViewCell();
            // The resource lookup fails if the key is absent, and the cast fails if the value is
            // not a Color.
            IosCell.SetDefaultBackgroundColor(cell, (Color)Application.Current.Resources["BrasaviaWhiteColor"]);
            // Hides the selection highlight so tapping a row leaves its appearance unchanged.
            cell.SetValue(CustomViewCell.HideSelectionProperty, true);

            var grid = new Grid();
            CompressedLayout.SetIsHeadless(grid, true);
            grid.Children.Add(new CheckoutOverviewArticleItemControl());
            grid.Children.Add(new ItemBorderControl()
                .Bind(VisualElement.IsVisibleProperty, nameof(CheckoutOverviewArticleItemViewModel.IsNotLastItem)));

            cell.View = grid;
            return cell;
        });
        #endregion
    }
}
