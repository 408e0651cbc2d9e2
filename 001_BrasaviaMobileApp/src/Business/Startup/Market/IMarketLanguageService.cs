/*
 * Declares market lookup, either as a full list or by id, the default market and language, and
 * setting the market language from one string.
 */
using System.Collections.Generic;

namespace Brasavia.Mobile.App.Business.Startup.Market
{
    public interface IMarketLanguageService
    {
        List<MarketModel> GetMarkets();
        MarketModel DefaultMarket { get; }
        MarketModel GetMarket(int marketId);
        MarketLanguageModel DefaultLanguage { get; }
        void SetMarketLanguage(string marketLanguage);
    }
}
