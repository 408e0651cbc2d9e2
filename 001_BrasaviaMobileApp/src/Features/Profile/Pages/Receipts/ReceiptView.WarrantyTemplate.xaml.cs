/*
 * Builds a data template that lays out a bound warranty value beside a translated caption in one
 * horizontal row, with a bottom margin separating rows. Each time the template creates a row it
 * looks up the label style through FindStyle, which checks the page's resources before the
 * application's.
 */
#nullable disable
using Brasavia.Mobile.App.Business.Common.Service.Customer;
using Brasavia.Mobile.App.Common;
using Brasavia.Mobile.App.Common.Service.Localization;
using Brasavia.Mobile.App.Features.Profile.Pages.Receipts;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brasavia.Mobile.App.Features.Profile.Pages.Receipts
{
    public partial class ReceiptView : BaseContentPage<ReceiptViewModel>
    {
        private DataTemplate CreateWarrantyTemplate()
        {
            return new DataTemplate(() =>
            {
                var warrantyLabel = new Label
                {
                    Margin = new Thickness(0, 0, 3, 0),
                    Style = FindStyle("NormalSizeLabelStyle")
                };
                // Binds by property name to the row's binding context, so the item should expose a
                // Warranty property.
                warrantyLabel.SetBinding(Label.TextProperty, nameof(WarrantyModel.Warranty));

                var yearLabel = new Label
                {
                    Style = FindStyle("NormalSizeLabelStyle"),
                    Text = (string)new TranslateExtension { Text = "ReceiptView_YearWarranty" }.ProvideValue(null)
                };

                return new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Margin = new Thickness(0, 0, 0, 12),
                    Children = { warrantyLabel, yearLabel }
                };
            });
        }

        private Style FindStyle(string key)
        {
            // Page resources win, and a key found here that is not a Style returns null instead of
            // falling through to application resources.
            if (Resources != null && Resources.TryGetValue(key, out var pageValue))
            {
                return pageValue as Style;
            }

            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out var appValue))
            {
                return appValue as Style;
            }

            // Returning null when neither dictionary has the key leaves the label with its default
            // style.
            return null;
        }
    }
}
