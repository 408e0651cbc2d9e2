/*
 * Holds a store as shown in the app's lists, deriving from ListItemModel. OpeningHoursModel gives
 * one named, preformatted row of an opening-hours table.
 */
using System.Collections.Generic;
using Brasavia.Mobile.App.Common;

namespace Brasavia.Mobile.App.Business.Common.Service.Store
{
    public class StoreModel : ListItemModel
    {
        public int Id { get; set; }
        public int MarketId { get; set; }
        public string Name { get; set; }
        public string Phone { get; set; }
        public string Email { get; set; }
        public string Address { get; set; }
        /// <summary>
        /// Named tuple with Latitude first; the fake service fills it with values such as
        /// (56.0788008, 12.7347189).
        /// </summary>
        public (double Latitude, double Longitude) GpsLocation { get; set; }
        public bool HasCafe { get; set; }
        public bool HasPayAndCollect { get; set; }
        public bool HasPayAndCollectDriveIn { get; set; }
        public bool HasSelfCheckout { get; set; }
        /// <summary>
        /// Today's hours as one ready-to-show string rather than separate opening and closing
        /// times.
        /// </summary>
        public string OpeningHoursToday { get; set; }
        public IEnumerable<OpeningHoursModel> OpeningHours { get; set; }
        public string Description { get; set; }
        public string Image { get; set; }
        public IEnumerable<string> InspirationImages { get; set; }
        public string CafeIntro { get; set; }
        public IEnumerable<string> CafeImages { get; set; }
        public string WebsiteUrl { get; set; }
    }

    public class OpeningHoursModel
    {
        public string Name { get; set; }
        public string Hours { get; set; }
    }
}
