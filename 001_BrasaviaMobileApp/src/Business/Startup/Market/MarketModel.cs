using System.Collections.Generic;

namespace Brasavia.Mobile.App.Business.Startup.Market
{
    public class MarketModel
    {
        public int Id { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// This property is get-only, so Load fills it with a collection initializer instead of
        /// assigning a new list.
        /// </summary>
        public IList<MarketLanguageModel> Languages { get; } = new List<MarketLanguageModel>();

        /// <summary>
        /// Latitude, Longitude in degree
        /// </summary>
        public (double Latitude, double Longitude) GpsCenter { get; set; }
        /// <summary>
        /// Radius in kilometers
        /// </summary>
        public int GpsRadiusKm { get; set; }
    }
}
