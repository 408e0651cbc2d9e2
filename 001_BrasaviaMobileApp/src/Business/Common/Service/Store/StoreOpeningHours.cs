/*
 * Opening hours of a store as read from JSON: a list of regular weekday hours and a list of
 * special days, both sharing the opening time, closing time, name and index of
 * StoreOpeningHoursBase. Times stay unparsed strings. StoreCurrentOpeningHours holds a single
 * opening and closing time.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Brasavia.Mobile.App.Business.Common.Service.Store
{
    public class StoreOpeningHours
    {
        [JsonProperty("storeOpeningHoursWeekDays")]
        public IList<StoreOpeningHourWeekDay> StoreOpeningHoursWeekDays { get; set; }

        [JsonProperty("storeOpeningHoursSpecialDays")]
        public IList<StoreOpeningHourSpecialDay> StoreOpeningHoursSpecialDays { get; set; }
    }

    public class StoreOpeningHourWeekDay : StoreOpeningHoursBase
    {
        /// <summary>
        /// Newtonsoft reads DayOfWeek from a number, 0 being Sunday, or from a name such as
        /// "Monday".
        /// </summary>
        [JsonProperty("day")]
        public DayOfWeek Day { get; set; }
    }

    public class StoreOpeningHourSpecialDay : StoreOpeningHoursBase
    {
        /// <summary>
        /// No JsonProperty on these or on Index, so they bind by property name.
        /// </summary>
        public int StoreId { get; set; }

        public DateTime Date { get; set; }

        public bool IsYearlyReoccuring { get; set; }
    }

    public abstract class StoreOpeningHoursBase
    {
        [JsonProperty("openingTime")]
        public string OpeningTime { get; set; }

        [JsonProperty("closingTime")]
        public string ClosingTime { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        public int Index { get; set; }
    }

    public class StoreCurrentOpeningHours
    {
        [JsonProperty("openingTime")]
        public string OpeningTime { get; set; }

        [JsonProperty("closingTime")]
        public string ClosingTime { get; set; }
    }
}
