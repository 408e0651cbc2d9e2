/*
 * Builds the recent-search item template as a flat styled button whose text binds to the item's
 * Text and whose clicks go to Button_OnClicked. Colors and fonts are looked up in the page's
 * resources first, then the application's.
 */
using Brasavia.Mobile.App.Common;
using Brasavia.Mobile.App.Features.Search.Model;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Button = Xamarin.Forms.Button;
using Grid = Xamarin.Forms.Grid;
using Label = Xamarin.Forms.Label;

namespace Brasavia.Mobile.App.Features.Search
{
	public partial class SearchProductsView : BaseContentPage<SearchProductsViewModel>
	{
		private DataTemplate CreateRecentSearchTemplate()
		{
			// The factory runs once per created item, so each button gets its own Clicked
			// subscription.
			return new DataTemplate(() =>
			{
				var button = new Button
				{
					Margin = new Thickness(0),
					Padding = new Thickness(8, 4, 8, 4),
					BackgroundColor = GetResource<Color>("BrasaviaGreyLight2Color"),
					CornerRadius = 0,
					FontFamily = GetResource<string>("MyriadProRegularFontFamily"),
					FontSize = 14,
					TextColor = GetResource<Color>("BrasaviaBlackColor")
				};
				button.Clicked += Button_OnClicked;
				button.SetBinding(Button.TextProperty, nameof(RecentSearchViewModel.Text));
				return button;
			});
		}

		private T GetResource<T>(string key)
		{
			if (Resources != null && Resources.TryGetValue(key, out var value))
			{
				// A value stored under the key with a different type makes this cast throw.
				return (T)value;
			}

			return (T)Application.Current.Resources[key];
		}
	}
}
