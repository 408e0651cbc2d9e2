/*
 * Builds the header row for each group of the page's grouped list. The row shows the group heading
 * in upper case on the primary color, with a border beneath, and the heading hides when the group
 * has no items. Resources are looked up on the page first, then application-wide.
 */
using Brasavia.Mobile.App.Common;
using Brasavia.Mobile.App.Common.Controls;
using Brasavia.Mobile.App.Common.Controls.List;
using Brasavia.Mobile.App.Common.Controls.OrderableList;
using Brasavia.Mobile.App.Common.Service.Localization;
using Brasavia.Mobile.App.Features.AppShell;
using GalaSoft.MvvmLight.Helpers;
using GalaSoft.MvvmLight.Ioc;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

namespace Brasavia.Mobile.App.Features.Profile.Pages
{
	public partial class HomeSettingsView : BaseContentPage<HomeSettingsViewModel>
	{
		private DataTemplate CreateGroupHeaderTemplate()
		{
			return new DataTemplate(() =>
			{
				var header = new HeaderWithDescriptionControl();
				header.SetBinding(
					HeaderWithDescriptionControl.HeaderProperty,
					new Binding(nameof(GroupedAppAreaList.Heading), converter: FindResource("ToUpperValueConverter") as IValueConverter));
				header.SetBinding(Xamarin.Forms.VisualElement.IsVisibleProperty, nameof(GroupedAppAreaList.HasItems));

				var layout = new StackLayout();
				// When no color is found, the layout keeps its default background.
				if (FindResource("PrimaryColor") is Color primaryColor)
				{
					layout.BackgroundColor = primaryColor;
				}
				layout.Children.Add(header);
				layout.Children.Add(new BorderControl());

				return new ViewCell { View = layout };
			});
		}

		private object FindResource(string key)
		{
			// A page-level resource wins over an application resource with the same key.
			if (Resources != null && Resources.TryGetValue(key, out var value))
			{
				return value;
			}

			if (Xamarin.Forms.Application.Current?.Resources != null && Xamarin.Forms.Application.Current.Resources.TryGetValue(key, out value))
			{
				return value;
			}

			// Callers handle null through their is and as checks.
			return null;
		}
	}
}
