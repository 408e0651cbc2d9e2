/*
 * Holds store helpers. Store ids encode a market in their hundreds: a multiple of 100 is the
 * market's virtual store, and any other id is a local store. The opening-hours builder turns a
 * store's weekday and special-day hours into name/hours rows. When the first five weekdays match,
 * it merges them into one range row. Special days are then added in calendar order unless a row
 * with that name already exists or the day is a past one-off.
 */
using Brasavia.Mobile.App.Business.Common.Service.Store;
using Brasavia.Mobile.App.Common.Service.Localization;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Brasavia.Mobile.App.Business.Common.Helpers
{
    public static class StoreHelper
    {
        /// <summary>
        /// Market 3 gives virtual store 300. GetStoreMarketId(312) gives (312 - 12) / 100 = 3, and
        /// IsLocalStore(312) is true.
        /// </summary>
        public static int CreateVirtualStoreId(int marketId) => marketId * 100;

        public static bool IsLocalStore(int storeId) => !(storeId % 100).Equals(0);

        public static bool IsVirtualStore(this int storeId) => !IsLocalStore(storeId);

        public static bool IsWebShop(int storeId) => storeId == 399;

        public static int GetStoreMarketId(int storeId) => (storeId - (storeId % 100)) / 100;

        /// <summary>
        /// Parses with invariant culture and any number style, so "59.33" reads the same on every
        /// device locale. Unparsable or null input gives 0.
        /// </summary>
        public static double ParseGpsCoordinates(string p)
        {
            if (!double.TryParse(p, System.Globalization.NumberStyles.Any, System.Globalization.NumberFormatInfo.InvariantInfo, out double result))
                result = 0;
            return result;
        }

        /// <summary>
        /// Requires TodaysOpeningHours to be set. For example, "08:00:00" and "20:00:00" give
        /// "08.00 - 20.00".
        /// </summary>
        public static string CreateStoreOpeningHoursToday(StoreDto store)
        {
            var storeOpeningHoursTodayModel = FormatTime(store.TodaysOpeningHours.OpeningTime) + " - " + FormatTime(store.TodaysOpeningHours.ClosingTime);
            return storeOpeningHoursTodayModel;
        }

        public static IEnumerable<OpeningHoursModel> CreateStoreOpeningHoursFrom(StoreDto store)
        {
            var result = new Dictionary<string, string>();
            if (store?.OpeningHours?.StoreOpeningHoursWeekDays == null)
                return Enumerable.Empty<OpeningHoursModel>();

            // The weekday list is read by position: indexes 0 to 4 are merged under a
            // "first-fifth" name, and indexes 5 and 6 get their own rows. In this branch, any
            // entries past index 6 are not shown.
            if (CompareOpeningHoursForWeekdays(store) && store.OpeningHours.StoreOpeningHoursWeekDays.Count >= 7)
            {
                string weekdayOpeningHours = GetOpeningHoursInFriendlyFormat(store.OpeningHours.StoreOpeningHoursWeekDays.First());
                string weekdayName = $"{store.OpeningHours.StoreOpeningHoursWeekDays[0].Name}-{store.OpeningHours.StoreOpeningHoursWeekDays[4].Name}";
                result[weekdayName] = weekdayOpeningHours;

                result[store.OpeningHours.StoreOpeningHoursWeekDays[5].Name] = GetOpeningHoursInFriendlyFormat(store.OpeningHours.StoreOpeningHoursWeekDays[5]);
                result[store.OpeningHours.StoreOpeningHoursWeekDays[6].Name] = GetOpeningHoursInFriendlyFormat(store.OpeningHours.StoreOpeningHoursWeekDays[6]);
            }
            else
            {
                foreach (var openingHourWeekDay in store.OpeningHours.StoreOpeningHoursWeekDays)
                {
                    var openingHours = GetOpeningHoursInFriendlyFormat(openingHourWeekDay);
                    // Indexer assignment means a repeated weekday name overwrites the earlier row.
                    result[openingHourWeekDay.Name] = openingHours;
                }
            }

            var today = DateTime.Today;

            // The year is ignored in this sort. Dates on 1 January sort last (false orders before
            // true), and all others sort by month and then day. So New Year's Day follows December
            // dates.
            var openingHoursSpecialDays = store.OpeningHours.StoreOpeningHoursSpecialDays
                .OrderBy(s => s.Date.Month == 1 && s.Date.Day == 1)
                .ThenBy(s => s.Date.Month)
                .ThenBy(s => s.Date.Day)
                .ToList();

            foreach (var openingHoursSpecialDay in openingHoursSpecialDays)
            {
                // Skips names that are already present, such as a weekday or an earlier special
                // day. Without this, Add would throw on a duplicate key.
                if (result.ContainsKey(openingHoursSpecialDay.Name))
                    continue;

                // Non-recurring special days before today are dropped; recurring ones are
                // always kept.
                if (!openingHoursSpecialDay.IsYearlyReoccuring && openingHoursSpecialDay.Date.Date < today)
                    continue;

                result.Add(openingHoursSpecialDay.Name, GetOpeningHoursInFriendlyFormat(openingHoursSpecialDay));
            }

            var storeOpeningHours = result
                .Select(o => new OpeningHoursModel { Name = o.Key, Hours = o.Value })
                .ToList();

            return storeOpeningHours;
        }

        /// <summary>
        /// Every one of the first five entries must have non-blank times that match the first
        /// entry's times by ordinal string comparison. So "08:00:00" and "08:00" count as
        /// different.
        /// </summary>
        private static bool CompareOpeningHoursForWeekdays(StoreDto store)
        {
            var monday = store.OpeningHours.StoreOpeningHoursWeekDays.First();

            string openingTime = monday.OpeningTime;
            string closingTime = monday.ClosingTime;

            foreach (var weekdayOpeningTime in store.OpeningHours.StoreOpeningHoursWeekDays.Take(5))
            {
                if (string.IsNullOrWhiteSpace(weekdayOpeningTime.OpeningTime) || string.IsNullOrWhiteSpace(weekdayOpeningTime.ClosingTime))
                    return false;

                if (!weekdayOpeningTime.OpeningTime.Equals(openingTime) || !weekdayOpeningTime.ClosingTime.Equals(closingTime))
                    return false;
            }

            return true;
        }

        /// <summary>
        /// A null entry or a blank time gives an empty string. Midnight to midnight means closed
        /// and gives the localized closed text. Otherwise the result is "HH.mm - HH.mm".
        /// </summary>
        private static string GetOpeningHoursInFriendlyFormat(StoreOpeningHoursBase openingHours)
        {
            if (openingHours == null)
                return string.Empty;

            if (string.IsNullOrWhiteSpace(openingHours.OpeningTime) || string.IsNullOrWhiteSpace(openingHours.ClosingTime))
                return string.Empty;

            if (openingHours.OpeningTime.Equals("00:00:00") && openingHours.ClosingTime.Equals("00:00:00"))
                return AppResources.Common_StoreClosed;

            var openingHoursInFriendlyFormat = FormatTime(openingHours.OpeningTime) + " - " + FormatTime(openingHours.ClosingTime);

            return openingHoursInFriendlyFormat;
        }

        /// <summary>
        /// A value longer than four characters keeps its first five characters with ':' turned into
        /// '.', so "17:30:00" becomes "17.30". With useHoursOnly, only the two-character hour is
        /// kept. Short or blank input is returned unchanged.
        /// </summary>
        private static string FormatTime(string time, bool useHoursOnly = false)
        {
            if (!string.IsNullOrWhiteSpace(time) && time.Length > 4)
            {
                return useHoursOnly ? time.Substring(0, 2) : time.Substring(0, 5).Replace(':', '.');
            }

            return time;
        }
    }
}
