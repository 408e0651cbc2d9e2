/*
 * Lets the user pick a market and then one of that market's languages, keeping two observable
 * lists in step for binding. Setting SelectedMarket refills MarketLanguages and selects the
 * market's first language. Setting SelectedMarketLanguage to a new non-null instance passes its
 * code to the market language service, raises change notices for both label texts and calls the
 * OnMarketLanguageChanged hook. RefreshAsync loads the markets and restores the saved choice from
 * Settings on the UI thread, falling back to the service defaults. SaveSelection writes the choice
 * back to Settings.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Brasavia.Mobile.App.Business.Startup.Market;
using Brasavia.Mobile.App.Common;
using Brasavia.Mobile.App.Common.Service.Localization;

namespace Brasavia.Mobile.App.Features.Store
{
	public class MarketSelectorViewmodel : PageBaseViewModel
	{
		protected readonly IMarketLanguageService MarketLanguageService;

		private MarketModel _selectedMarket;
		private MarketLanguageModel _selectedMarketLanguage;

		public MarketSelectorViewmodel(IMarketLanguageService marketLanguageService)
		{
			MarketLanguageService = marketLanguageService;
			Markets = new ObservableCollection<MarketModel>();
			MarketLanguages = new ObservableCollection<MarketLanguageModel>();
		}

		public ObservableCollection<MarketModel> Markets { get; }

		public ObservableCollection<MarketLanguageModel> MarketLanguages { get; }

		public string CountryText => AppResources.SelectMarketView_Country + ":";

		public string LanguageText => AppResources.SelectMarketView_Language + ":";

		public MarketModel SelectedMarket
		{
			get => _selectedMarket;
			set
			{
				Set(ref _selectedMarket, value, false, nameof(SelectedMarket));
				// A null market leaves MarketLanguages and the current language as they were.
				if (_selectedMarket == null)
				{
					return;
				}

				// The list is cleared first so it holds only this market's languages. Assigning
				// the first language runs the language setter's side effects; a market with no
				// languages yields null, and nothing further happens.
				MarketLanguages.Clear();
				foreach (var language in _selectedMarket.Languages)
				{
					MarketLanguages.Add(language);
				}

				SelectedMarketLanguage = _selectedMarket.Languages.FirstOrDefault();
			}
		}

		public MarketLanguageModel SelectedMarketLanguage
		{
			get => _selectedMarketLanguage;
			set
			{
				var previousLanguage = _selectedMarketLanguage;
				Set(ref _selectedMarketLanguage, value, false, nameof(SelectedMarketLanguage));
				// The reference check stops a reassignment of the same instance from calling the
				// service and the hook again, for example when RefreshAsync restores the language
				// that the market setter has just chosen.
				if (_selectedMarketLanguage != null && !ReferenceEquals(_selectedMarketLanguage, previousLanguage))
				{
					MarketLanguageService.SetMarketLanguage(SelectedMarketLanguage.LanguageCode);
					// Both label texts read AppResources when they are accessed, so raising these
					// notices makes bindings read them again after the language change.
					RaisePropertyChanged(() => CountryText);
					RaisePropertyChanged(() => LanguageText);
					OnMarketLanguageChanged();
				}
			}
		}

		protected void SaveSelection()
		{
			// Both selections are dereferenced, so both must be set. A different market id clears
			// the stored store, while the same market keeps it.
			if (Settings.SelectedMarket != SelectedMarket.Id)
			{
				Settings.SelectedStore = null;
			}

			Settings.SelectedMarket = SelectedMarket.Id;
			Settings.SelectedLanguageCode = SelectedMarketLanguage.LanguageCode;
		}

		/// <summary>
		/// Hook for subclasses, called only after the service has received the new language code.
		/// </summary>
		protected virtual void OnMarketLanguageChanged()
		{
		}

		protected override Task RefreshAsync(object parameter)
		{
			var markets = MarketLanguageService.GetMarkets();
			// Settings are read before dispatching, so the UI-thread work uses the values captured
			// here.
			var marketFromSettings = Settings.SelectedMarket;
			var languageCodeFromSettings = Settings.SelectedLanguageCode;

			Dispatcher.RunOnUiThread(() =>
			{
				Markets.Clear();
				foreach (var market in markets)
				{
					Markets.Add(market);
				}

				// An id of 0 means no saved market. An id missing from the list gives null, which
				// the market setter ignores.
				if (marketFromSettings != 0)
				{
					SelectedMarket = markets.FirstOrDefault(x => x.Id == marketFromSettings);
				}

				// This runs after the market has been restored, so the saved language replaces the
				// default first language. If the code is not in that market, the language becomes
				// null and is filled in below.
				if (!string.IsNullOrEmpty(languageCodeFromSettings))
				{
					SelectedMarketLanguage = SelectedMarket?.Languages.FirstOrDefault(x => x.LanguageCode == languageCodeFromSettings);
				}

				// Fallback to the service defaults when no saved market was restored.
				if (SelectedMarket == null)
				{
					SelectedMarket = MarketLanguageService.DefaultMarket;
					if (MarketLanguageService.DefaultLanguage != null)
					{
						SelectedMarketLanguage = MarketLanguageService.DefaultLanguage;
					}
				}

				if (SelectedMarketLanguage == null)
				{
					SelectedMarketLanguage = MarketLanguageService.DefaultLanguage;
				}
			});

			// The UI-thread work is not awaited here.
			return base.RefreshAsync(parameter);
		}

		protected override void WhenEnter()
		{
		}

		protected override void WhenLeave()
		{
		}
	}
}
