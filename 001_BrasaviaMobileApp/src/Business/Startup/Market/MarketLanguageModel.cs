/*
 * One language offered in a market: a numeric id, a display name, a language code and a full
 * culture name.
 */
namespace Brasavia.Mobile.App.Business.Startup.Market
{
    public class MarketLanguageModel
    {
        public int Id { get; set; }

        public string Name { get; set; }

        public string LanguageCode { get; set; }
        public string CultureName { get; set; }
    }
}
