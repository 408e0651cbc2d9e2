/*
 * Builds the list cell template that shows each home tile's title and description on the home
 * settings page. Both colours are looked up by resource key, first in the page's resources and
 * then in the application's.
 */
using Brasavia.Mobile.App.Business.Startup.AppAreas;
using Brasavia.Mobile.App.Common;
using Brasavia.Mobile.App.Common.Controls;
using Brasavia.Mobile.App.Common.Controls.List;
using Brasavia.Mobile.App.Common.Service.Localization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brasavia.Mobile.App.Features.Profile.Pages
{
    public partial class HomeSettingsView : BaseContentPage<HomeSettingsViewModel>
    {
        /// <summary>
        /// Each time the list needs a row, the factory makes a new CustomTextCell, so colours are
        /// looked up once per cell.
        /// </summary>
        private DataTemplate CreateAppAreaItemTemplate()
        {
            return new DataTemplate(() =>
            {
                var cell = new CustomTextCell();
                // OneTime bindings read Title and Description once, when the cell gets its binding
                // context, and do not follow later changes.
                cell.SetBinding(TextCell.DetailProperty, new Binding(nameof(HomeSettingsTileViewModel.Description), BindingMode.OneTime));
                cell.DetailColor = GetColorResource("BrasaviaGreyDark2Color");
                cell.SetBinding(TextCell.TextProperty, new Binding(nameof(HomeSettingsTileViewModel.Title), BindingMode.OneTime));
                cell.TextColor = GetColorResource("BrasaviaBlackColor");
                return cell;
            });
        }

        private Color GetColorResource(string key)
        {
            // Page-level resources take precedence over application-level ones; the cast throws if
            // the stored value is not a Color.
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return (Color)value;

            return (Color)Application.Current.Resources[key];
        }
    }
}
