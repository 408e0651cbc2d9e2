/*
 * Expands hour strings such as "08" to "08.00", and ranges such as "08-17" to "08.00-17.00".
 */
namespace Brasavia.Mobile.App.Common.Extensions
{
    public static class TimeExtensions
    {

        public static string ToLongHourString(this string shortHourString)
        {
            // Only inputs of exactly two characters are expanded, so "8" and "08.30" come back
            // unchanged.
            if (string.IsNullOrWhiteSpace(shortHourString) || shortHourString.Length != 2)
            {
                return shortHourString;
            }

            return shortHourString + ".00";
        }

        public static string ToLongOpeningHoursString(this string shortOpeningHoursString)
        {
            if (string.IsNullOrWhiteSpace(shortOpeningHoursString))
            {
                return shortOpeningHoursString;
            }

            var seperator = new[] { '-' };
            var hours = shortOpeningHoursString.Split(seperator);
            // Anything that does not split into exactly two parts on a hyphen is returned
            // unchanged.
            if (hours.Length != 2)
            {
                return shortOpeningHoursString;
            }

            var from = hours[0].ToLongHourString();
            var to = hours[1].ToLongHourString();

            return from + "-" + to;
        }
    }
}
