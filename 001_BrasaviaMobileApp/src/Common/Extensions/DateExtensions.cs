/*
 * Formats a date relative to today: near dates in short form, further ones as month and year, far
 * ones as a localized season and year.
 */
using System;
using Brasavia.Mobile.App.Common.Service.Localization;

namespace Brasavia.Mobile.App.Common.Extensions
{
    public static class DateExtensions
    {
        public static string ToDynamicStockDateString(this DateTime date)
        {
            // The date is moved 14 days ahead before comparing. For example, a date 20 days away
            // counts as 34, which falls in the 32–60 band and prints as month and year.
            date = date.AddDays(14);
            var today = DateTime.Today;
            var dif = (date.Date - today).Days;

            if (dif >= 0 && dif <= 31)
                return date.ToString("d");

            if (dif >= 32 && dif <= 60)
                return date.ToString("Y");

            if (dif >= 61) return $"{date.ToCalendarSeason()} {date.Year}";

            // Reached only when the shifted date lies before today, meaning the original date is
            // more than 14 days in the past.
            return null;
        }

        public static string ToCalendarSeason(this DateTime date)
        {
            if (date.Month == 12 || date.Month == 1 || date.Month == 2) return AppResources.Calendar_Season_Winter;

            if (date.Month == 3 || date.Month == 4 || date.Month == 5) return AppResources.Calendar_Season_Spring;

            if (date.Month == 6 || date.Month == 7 || date.Month == 8) return AppResources.Calendar_Season_Summer;

            if (date.Month == 9 || date.Month == 10 || date.Month == 11) return AppResources.Calendar_Season_Autumn;

            return null;
        }
    }
}
