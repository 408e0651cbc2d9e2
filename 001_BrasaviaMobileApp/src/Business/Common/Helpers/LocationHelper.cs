/*
 * Builds sort keys for location strings by left-padding each run of digits to a fixed width, so
 * that an ordinal comparison orders the numbers by value. For example, "A9" becomes "A0009" and
 * sorts before "A10", which becomes "A0010".
 */
using System.Collections.Generic;
using System.Linq;

namespace Brasavia.Mobile.App.Business.Common.Helpers
{
    public static class LocationHelper
    {
        public static string SortableLocationNumber(string location)
        {
            var result = new string(LocationPadNumbers(location, 4).ToArray());
            return result;
        }

        /// <summary>
        /// Yields lazily and passes non-digits through unchanged. Digits are buffered and emitted,
        /// padded, when a non-digit arrives. Runs longer than numberWidth stay whole, because
        /// PadLeft never truncates.
        /// </summary>
        internal static IEnumerable<char> LocationPadNumbers(string input, int numberWidth)
        {
            var numbers = "";

            var characters = input;

            foreach (var character in characters)
            {
                if (char.IsDigit(character))
                {
                    numbers += character.ToString();
                }
                else
                {
                    if (numbers.Length > 0)
                    {
                        var padded = numbers.PadLeft(numberWidth, '0');
                        foreach (var l in padded)
                        {
                            yield return l;
                        }

                        numbers = "";
                    }

                    yield return character;
                }
            }

            // A trailing digit run has no later non-digit to flush it, so it is emitted here. With
            // width 4, "B12-3" becomes "B0012-0003".
            if (numbers.Length > 0)
            {
                var padded = numbers.PadLeft(numberWidth, '0');
                foreach (var l in padded)
                {
                    yield return l;
                }
            }
        }
    }
}
