/*
 * Backs the app-settings section of the profile screen by exposing localized labels and a market
 * selector. The selector's market and language list is loaded once, on the UI thread, when the UI
 * is refreshed. A language change recomputes the header and re-announces each label.
 */
using System.Linq;
using Brasavia.Mobile.App.Business.Startup.Market;
using Brasavia.Mobile.App.Common.Service.Localization;
using Brasavia.Mobile.App.Features.Store;

namespace Brasavia.Mobile.App.Features.Profile.Sections
{
	public class AppSettingsSectionViewModel : ProfileSectionBase
	{
		public ProfileMarketSelectorViewmodel MarketSelector { get;}

		public AppSettingsSectionViewModel(IMarketLanguageService marketLanguageService)
		{
			MarketSelector = new ProfileMarketSelectorViewmodel(marketLanguageService);

			Title = AppResources.ProfileView_AppSettings_Header.ToUpper();
		}



		public void RefreshUI()
		{
			if (!MarketSelector.IsLoaded)
			{
				Dispatcher.RunOnUiThread(() =>
				{
					// Refresh runs only when the list is empty. IsLoaded is set only in that case,
					// so a non-empty list leaves it false.
					if (!MarketSelector.MarketLanguages.Any())
					{
						MarketSelector.Refresh.Execute(null);
						// IsLoaded is set after Refresh, so any change Refresh raises
						// synchronously is not saved by the profile selector.
						MarketSelector.IsLoaded = true;
					}
				});
			}
		}

		
		public string ProfileViewMyCars => AppResources.ProfileView_AppSettings_MyCars;
		public string ProfileViewNotifications => AppResources.ProfileView_AppSettings_Notifications;
		public string ProfileViewStartPageSettings => AppResources.ProfileView_AppSettings_StartPage;

		protected override void InternalOnLanguageChanged()
		{
			Title = AppResources.ProfileView_AppSettings_Header.ToUpper();
			
			RaisePropertyChanged(() => ProfileViewMyCars);
			RaisePropertyChanged(() => ProfileViewStartPageSettings);
			RaisePropertyChanged(() => ProfileViewNotifications);
		}
	}
}
