/*
 * Holds a fixed in-memory table of four markets (ids 1–4) with their languages, plus static
 * helpers that map a market id to country, website, currency, phone and plate codes. The
 * constructor builds the table with Load and then picks DefaultMarket and DefaultLanguage from the
 * localize service's current culture name, so Load must run before the matching. GetMarket and
 * GetMarkets read the same list. SetMarketLanguage pushes a chosen culture to the app resources
 * and to the localize service.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Brasavia.Mobile.App.Common.Extensions;
using Brasavia.Mobile.App.Common.Service.Localization;
using Xamarin.Essentials;

namespace Brasavia.Mobile.App.Business.Startup.Market
{
    public class MarketLanguageService : IMarketLanguageService
    {
        /// <summary>
        /// Built by Load. GetMarkets hands out this same list, so any change a caller makes to it
        /// is also seen by GetMarket.
        /// </summary>
        private List<MarketModel> _markets;

        private readonly ILocalizeService _localizeService;
        /// <summary>
        /// Market ids match those built in Load: 1 Sverige, 2 Norge, 3 Suomi, 4 Danmark. Every
        /// helper below branches on these checks.
        /// </summary>
        public static bool IsSweden(int marketId)
        {
            return marketId == 1;
        }

        public static bool IsNorway(int marketId)
        {
            return marketId == 2;
        }

        public static bool IsFinland(int marketId)
        {
            return marketId == 3;
        }
        public static bool IsDenmark(int marketId)
        {
            return marketId == 4;
        }

        /// <summary>
        /// Like every helper below, returns string.Empty for any id outside 1–4, so callers get an
        /// empty result, not an exception.
        /// </summary>
        public static string GetCountryCodeForMarket(int marketId)
        {
            if (IsSweden(marketId))
            {
                return "SE";
            }
            else if (IsNorway(marketId))
            {
                return "NO";
            }
            else if (IsDenmark(marketId))
            {
                return "DK";
            }
            else if (IsFinland(marketId))
            {
                return "FI";
            }
            else
            {
                return string.Empty;
            }
        }

        public static string GetShortWebsiteForMarket(int marketId)
        {
            if (IsSweden(marketId))
            {
                return "Brasavia.se";
            }
            else if (IsNorway(marketId))
            {
                return "Brasavia.no";
            }
            else if (IsDenmark(marketId))
            {
                return "Brasavia.dk";
            }
            else if (IsFinland(marketId))
            {
                return "Brasavia.fi";
            }
            else
            {
                return string.Empty;
            }
        }

        public static string GetCurrencyCodeForMarket(int marketId)
        {
            if (IsSweden(marketId))
            {
                return "SEK";
            }
            else if (IsNorway(marketId))
            {
                return "NOK";
            }
            else if (IsFinland(marketId))
            {
                return "EUR";
            }
            else if (IsDenmark(marketId))
            {
                return "DKK";
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Market 1 gets ":-" and the other three get ",-"; for example, id 3 yields ",-".
        /// </summary>
        public static string GetShortCurrencyCodeForMarket(int marketId)
        {
            if (IsSweden(marketId))
            {
                return ":-";
            }
            else if (IsNorway(marketId))
            {
                return ",-";
            }
            else if (IsFinland(marketId))
            {
                return ",-";
            }
            else if (IsDenmark(marketId))
            {
                return ",-";
            }
            else
            {
                return string.Empty;
            }
        }

        public static string GetPhoneCountryCodeForMarket(int marketId)
        {
            if (IsSweden(marketId))
            {
                return "+46";
            }
            else if (IsNorway(marketId))
            {
                return "+47";
            }
            else if (IsFinland(marketId))
            {
                return "+358";
            }
            else if (IsDenmark(marketId))
            {
                return "+45";
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Codes vary in length: "S", "N", "DK" and "FIN" for ids 1, 2, 4 and 3.
        /// </summary>
        public static string GetLicensePlateCountryForMarket(int marketId)
        {
            if (IsSweden(marketId))
            {
                return "S";
            }
            else if (IsNorway(marketId))
            {
                return "N";
            }
            else if (IsDenmark(marketId))
            {
                return "DK";
            }
            else if (IsFinland(marketId))
            {
                return "FIN";
            }
            else
            {
                return string.Empty;
            }
        }

        public MarketLanguageService(ILocalizeService localizeService)
        {
            _localizeService = localizeService;

            // Must come first, because the matching loop below iterates _markets and would throw
            // on a null list.
            Load();

            var currentCultureInfo = _localizeService.GetCurrentCultureInfo();

            // The first exact culture match wins, compared case-insensitively. For example, a
            // current culture of "sv-FI" selects market 3 with its Svenska language, not market 1.
            foreach (var market in _markets)
            {
                foreach (var marketLanguages in market.Languages)
                {
                    if (marketLanguages.CultureName.Equals(currentCultureInfo,
                        StringComparison.InvariantCultureIgnoreCase))
                    {
                        DefaultMarket = market;
                        DefaultLanguage = marketLanguages;
                        // This break leaves only the inner loop; the DefaultMarket check below
                        // ends the outer one.
                        break;
                    }
                }

                if (DefaultMarket != null)
                {
                    break;
                }
            }

            // No culture matched, for example "en-US". The code falls back to the first market in
            // Load's order (id 1) and its first language, then tries a language-only match within
            // that market alone.
            if (DefaultMarket == null)
            {
                var firstMarket = _markets.First();
                DefaultMarket = firstMarket;
                DefaultLanguage = firstMarket.Languages.First();


                /*
                 * If no culture matched, try to match on the language part only
                 */
                try
                {
                    // For "en-US" this yields "en", which selects English (en-SE) in market 1. A
                    // language offered only elsewhere, such as "da", leaves Svenska in place. A
                    // null culture name makes Split throw, and the empty catch keeps the fallback.
                    var language = currentCultureInfo.Split('-')?.FirstOrDefault();

                    // Unlike the culture match, this comparison is case-sensitive, so "EN-US"
                    // gives "EN" and finds nothing.
                    var languageMatch = DefaultMarket.Languages.FirstOrDefault(l => l.LanguageCode == language);
                    if (languageMatch != null)
                    {
                        DefaultLanguage = languageMatch;
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        public List<MarketModel> GetMarkets()
        {
            return _markets;
        }

        /// <summary>
        /// Set only in the constructor. Neither SetMarketLanguage nor GetMarket changes these two
        /// properties.
        /// </summary>
        public MarketModel DefaultMarket { get; }

        public MarketLanguageModel DefaultLanguage { get; }

        /// <param name="marketLanguage">sv-SE</param>
        public void SetMarketLanguage(string marketLanguage)
        {
            // If this constructor throws, neither the resources nor the locale service is changed.
            var marketCultureInfo = new CultureInfo(marketLanguage);

            AppResources.Culture = marketCultureInfo;
            _localizeService.SetLocale(marketCultureInfo);
        }

        public MarketModel GetMarket(int marketId)
        {
            // Reloads when the list is null or empty, for example after a caller cleared the list
            // from GetMarkets. Load builds new objects, so objects held from before, including
            // DefaultMarket, are not the new ones.
            if (_markets == null || !_markets.Any())
            {
                Load();
            }

            // Returns null for an id with no market, such as 0 or 5.
            return _markets.FirstOrDefault(x => x.Id == marketId);
        }

        private void Load()
        {
            _ = DeviceInfo.Platform.IsAndroid();
            // Order matters: the constructor falls back to the first market here and to its first
            // language.
            _markets = new List<MarketModel>
            {
                new MarketModel
                {
                    // Ids 1–4 must stay in step with the static Is… helpers. Language Ids restart
                    // at 0 within each market.
                    Id = 1,
                    Name = "Sverige",

                    GpsCenter = (61.331373, 15.447684),
                    GpsRadiusKm = 800,
                    Languages =
                    {
                        new MarketLanguageModel {Id = 0, Name = "Svenska", LanguageCode = "sv", CultureName = "sv-SE"},
                        new MarketLanguageModel
                            {Id = 1, Name = "English", LanguageCode = "en", CultureName = "en-SE"}
                    }
                },
                new MarketModel
                {
                    Id = 2,
                    Name = "Norge",
                    GpsCenter = (64.118091, 13.616072),
                    GpsRadiusKm = 800,
                    Languages =
                    {
                        new MarketLanguageModel {Id = 0, Name = "Norsk", LanguageCode = "nb", CultureName = "nb-NO"},
                        new MarketLanguageModel {Id = 1, Name = "English", LanguageCode = "en", CultureName = "en-NO"}
                    }
                },
                new MarketModel
                {
                    Id = 3,
                    Name = "Suomi",
                    GpsCenter = (64.827143, 25.933047),
                    GpsRadiusKm = 600,
                    Languages =
                    {
                        new MarketLanguageModel {Id = 0, Name = "Suomi", LanguageCode = "fi", CultureName = "fi-FI"},
                        new MarketLanguageModel {Id = 1, Name = "Svenska", LanguageCode = "sv", CultureName = "sv-FI"},
                        new MarketLanguageModel {Id = 2, Name = "English", LanguageCode = "en", CultureName = "en-FI"}
                    }
                },
                new MarketModel
                {
                    Id = 4,
                    Name = "Danmark",
                    GpsCenter = (55.855978, 10.629846),
                    GpsRadiusKm = 250,
                    Languages =
                    {
                        new MarketLanguageModel
                            {Id = 0, Name = "Dansk", LanguageCode = "da", CultureName = "da-DK"},
                        new MarketLanguageModel {Id = 1, Name = "English", LanguageCode = "en", CultureName = "en-DK"}
                    }
                }
            };
        }
    }
}
