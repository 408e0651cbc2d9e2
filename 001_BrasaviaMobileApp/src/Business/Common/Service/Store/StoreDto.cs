/*
 * Carries a store's data as received and works out the opening and closing times that apply today.
 * TodaysOpeningHours recomputes them on every read from the local clock. Before OpenDate it yields
 * empty times. Otherwise a yearly special day for today's month and day wins, then a dated special
 * day, then the weekday schedule.
 */
using System;
using System.Linq;
using System.Net.Http;

namespace Brasavia.Mobile.App.Business.Common.Service.Store
{
    public class StoreDto
    {
        public int StoreId { get; set; }
        public string Name { get; set; }
        public string Address { get; set; }
        public string ZipCode { get; set; }
        public string City { get; set; }
        public string Country { get; set; }
        public string CountryRegion { get; set; }
        public string Phone { get; set; }
        public string Email { get; set; }
        public int MarketId { get; set; }
        public string LanguageId { get; set; }
        public DateTime OpenDate { get; set; }
        public DateTime CloseDate { get; set; }

        public string GPS { get; set; }

        public string GPSDecimal { get; set; }

        public bool IsOpen { get; set; }

        public bool HasCafe { get; set; }

        public bool HasPayAndCollect { get; set; }

        public bool HasPayAndCollectDriveIn { get; set; }

        public bool HasSelfCheckout { get; set; }

        public StoreOpeningHours OpeningHours { get; set; }

        public string TodaysOpeningHoursFriendly { get; set; }

        /// <summary>
        /// Not stored: each read calls GetTodaysOpeningHours, so the result follows the device's
        /// current date. OpeningHours and both of its collections must be non-null before reading.
        /// </summary>
        public StoreCurrentOpeningHours TodaysOpeningHours
        {
            get => GetTodaysOpeningHours();
        }

        public string WebsiteUrl { get; set; }

        private StoreCurrentOpeningHours GetTodaysOpeningHours()
        {
            // Midnight of the local date, so dated special days below must carry a zero time of
            // day to compare equal.
            var now = DateTime.Now.Date;

            // Behold av skäl x stängt
            if (now < OpenDate)
            {
                // A store whose OpenDate is after today reports empty opening and closing times
                // instead of falling through to its schedule.
                return new StoreCurrentOpeningHours
                {
                    OpeningTime = string.Empty,
                    ClosingTime = string.Empty
                };
            }

            // Kolla om idag har speciella öppettider
            var storeOpeningHourSpecialDay = OpeningHours.StoreOpeningHoursSpecialDays.FirstOrDefault(sd => sd.IsYearlyReoccuring && sd.Date.Month == now.Month && sd.Date.Day == now.Day);

            // A yearly entry matches on month and day only, so one dated 24 December of any year
            // applies on every 24 December. It is checked before one-off dates, so it wins when
            // both exist for today.
            if (storeOpeningHourSpecialDay != null)
            {
                return new StoreCurrentOpeningHours
                {
                    OpeningTime = storeOpeningHourSpecialDay.OpeningTime,
                    ClosingTime = storeOpeningHourSpecialDay.ClosingTime
                };
            }

            // One-off entries must match today's full date, year included.
            storeOpeningHourSpecialDay = OpeningHours.StoreOpeningHoursSpecialDays.FirstOrDefault(sd => !sd.IsYearlyReoccuring && sd.Date == now);

            if (storeOpeningHourSpecialDay != null)
            {
                return new StoreCurrentOpeningHours
                {
                    OpeningTime = storeOpeningHourSpecialDay.OpeningTime,
                    ClosingTime = storeOpeningHourSpecialDay.ClosingTime
                };
            }

            // Fallback to week open hours
            var openingHours = OpeningHours.StoreOpeningHoursWeekDays.FirstOrDefault(wd => wd.Day == now.DayOfWeek);
            
            // With no weekday entry for today's DayOfWeek, both times come back as empty strings,
            // not null.
            return new StoreCurrentOpeningHours
            {
                OpeningTime = openingHours?.OpeningTime ?? string.Empty,
                ClosingTime = openingHours?.ClosingTime ?? string.Empty
            };
        }
    }
}
