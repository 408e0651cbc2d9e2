/*
 * Market selector for the profile screen that, once loaded, saves each market or language change
 * and notifies the country and language text bindings.
 */
using Brasavia.Mobile.App.Business.Startup.Market;
using Brasavia.Mobile.App.Features.Store;
using Brasavia.Mobile.App.Common.Service.Localization;

namespace Brasavia.Mobile.App.Features.Profile.Sections
{
	public class ProfileMarketSelectorViewmodel : MarketSelectorViewmodel
	{
		public ProfileMarketSelectorViewmodel(IMarketLanguageService marketLanguageService)
			: base(marketLanguageService)
		{
		}

		protected override void OnMarketLanguageChanged()
		{			
				base.OnMarketLanguageChanged();
			// Before loading, changes are neither saved nor re-announced.
			if (IsLoaded)
			{
				SaveSelection();
				RaisePropertyChanged(() => CountryText);
				RaisePropertyChanged(() => LanguageText);
			}
		}
	}
}
