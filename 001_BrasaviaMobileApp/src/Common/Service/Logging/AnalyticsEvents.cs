/*
 * Holds the payload that every analytics sink receives: an event name, a dictionary of parameters
 * keyed by the AnalyticsParameter enum, and an ordered list of items, each with a required ID and
 * an optional name and category. Enumerating an event yields its parameters. Together with the Add
 * method, this lets callers build an event with collection-initializer syntax.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Brasavia.Mobile.App.Common.Service.Logging
{
    /// <summary>
    /// An item connected to an event
    /// </summary>
    public class AnalyticsEventItem
    {
        /// <summary>
        /// Creates a new AnalyticsEventItem
        /// </summary>
        /// <param name="itemId">Item ID</param>
        /// <param name="itemName">Item Name</param>
        /// <param name="itemCategory">Item Category</param>
        public AnalyticsEventItem(string itemId, string itemName = null, string itemCategory = null)
        {
            // Null and empty IDs both throw. Name and category may stay null, and the Firebase
            // mapping then leaves those keys out.
            if (string.IsNullOrEmpty(itemId))
            {
                throw new ArgumentOutOfRangeException(nameof(itemId));
            }
            ItemId = itemId;
            ItemName = itemName;
            ItemCategory = itemCategory;
        }

        public string ItemId { get; private set; }

        public string ItemName { get; private set; }

        public string ItemCategory { get; private set; }
    }

    public class AnalyticsEvent : IEnumerable<KeyValuePair<AnalyticsParameter, object>>
    {
        public IDictionary<AnalyticsParameter, object> Parameters { get; } = new Dictionary<AnalyticsParameter, object>();
        public IList<AnalyticsEventItem> Items { get; } = new List<AnalyticsEventItem>();

        /// <param name="name">The name of the event</param>
        public AnalyticsEvent(AnalyticsEventName name)
        {
            Name = name;
        }

        public AnalyticsEventName Name { get; private set; }

        public void Add(AnalyticsParameter parameter, object val)
        {
            // Dictionary.Add throws ArgumentException on a duplicate key, so each parameter can be
            // set only once per event.
            Parameters.Add(parameter, val);
        }

        #region IEnumerable

        public IEnumerator<KeyValuePair<AnalyticsParameter, object>> GetEnumerator()
        {
            return Parameters.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return Parameters.GetEnumerator();
        }

        #endregion IEnumerable
    }
}
