/*
 * Projects a dictionary of tuple values onto a plain dictionary that keeps only each tuple's first
 * item.
 */
using System.Collections.Generic;
using System.Linq;

namespace Brasavia.Mobile.App.Common.Extensions
{
    public static class ExtendedDictionaryExtensions
    {
        public static Dictionary<TKey, TValue> ToDictionary<TKey, TValue, TValue2>(
            this Dictionary<TKey, (TValue, TValue2)> extendedDictionary)
        {
            // A null source gives null, while an empty one gives a new empty dictionary.
            if (extendedDictionary == null) return null;

            var result = new Dictionary<TKey, TValue>();
            if (!extendedDictionary.Any())
                return result;

            foreach (var pair in extendedDictionary)
                result.Add(pair.Key, pair.Value.Item1);

            return result;
        }
    }
}
