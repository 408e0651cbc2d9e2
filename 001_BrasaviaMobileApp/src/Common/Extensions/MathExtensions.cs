/*
 * Clamps a comparable value into the range from min to max; for example, 7.Clamp(0, 5) gives 5 and
 * -2.Clamp(0, 5) gives 0.
 */
using System;

namespace Brasavia.Mobile.App.Common.Extensions
{
    public static class MathExtensions
    {
        public static T Clamp<T>(this T val, T min, T max) where T : IComparable<T>
        {
            if (val.CompareTo(min) < 0) return min;

            return val.CompareTo(max) > 0 ? max : val;
        }
    }
}
