/*
 * Code-behind handlers for the receipts page. Pulling the list to refresh runs the view model's
 * update command. Another event opens a details page for the list's selected receipt, passing only
 * its ReceiptId. A nested cell template builds a fixed card with a translated title and
 * description rather than binding to any row data.
 */
using System;
using Brasavia.Mobile.App.Business.Business.Services.Customer;
using Brasavia.Mobile.App.Business.Common.Service;
using Brasavia.Mobile.App.Common;
using Brasavia.Mobile.App.Common.Controls.List;
using Brasavia.Mobile.App.Common.Controls;
using Brasavia.Mobile.App.Common.Enums;
using Brasavia.Mobile.App.Common.Service.Localization;
using GalaSoft.MvvmLight.Ioc;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brasavia.Mobile.App.Features.Profile.Pages.Receipts
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ReceiptsView : BaseContentPage<ReceiptsViewModel>
    {
        private async void ReceiptListView_Refreshing(object sender, EventArgs e)
        {
            // Awaiting the command keeps the handler running until the update finishes.
            await ViewModel.UpdateReceiptsCommand.ExecuteAsync();
        }

        private async void OnDetailPageShouldBeOpenedEventOccured(object sender, EventArgs e)
        {
            // Depends on the current selection being a receipt row: the as cast yields null for
            // any other item type.
            ReceiptListItemViewModel receipt =
                ReceiptListView.SelectedItem as ReceiptListItemViewModel;
            // The details page gets only the identifier, so it must load the rest of the receipt
            // itself.
            var detailsPage = new ReceiptDetailsView(receipt.ReceiptId);
            await Navigation.PushAsync(detailsPage);
        }

        private class ReceiptsListItemTemplate : CustomViewCell
        {
            public ReceiptsListItemTemplate()
            {
                // Hides the selection highlight on this cell.
                SetValue(CustomViewCell.HideSelectionProperty, true);
                // Inner padding is 16 on the left and right and 24 on the top and bottom, with 13
                // between the title and the description.
                var stackLayout = new StackLayout
                {
                    Margin = new Thickness(16, 24, 16, 24),
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Spacing = 13
                };
                var titleLabel = new Label
                {
                    LineBreakMode = LineBreakMode.NoWrap,
                    Style = (Style) Application.Current.Resources["NormalMediumSizeAndBoldLabelStyle"],
                    Text = "ReceiptView_EmpyHeader".Translate()
                };
                stackLayout.Children.Add(titleLabel);

                var descriptionLabel = new Label
                    { LineHeight = 1.5, Style = (Style) Application.Current.Resources["NormalMediumSizeLabelStyle"] };
                descriptionLabel.Text = "ReceiptView_EmpyText".Translate();
                // The description colour overrides the label style's colour.
                descriptionLabel.TextColor = (Color) Application.Current.Resources["BrasaviaGreyDarkColor"];
                stackLayout.Children.Add(descriptionLabel);
                View = stackLayout;
            }
        }
    }
}
