/*
 * Sends structured analytics events to an injected Firebase analytics service. TrackEvent turns
 * the event name into a Firebase event string and renames each known parameter to its Firebase
 * key. It then merges in item data and passes the resulting string-keyed dictionary to the
 * service. With exactly one item, the item goes in flat as item_id, item_name and item_category.
 * With several, a sequence of per-item dictionaries goes under "items".
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Brasavia.Mobile.App.Common.Service.Logging
{
    /// <summary>
    /// Firebase events see https://firebase.google.com/docs/reference/unity/namespace/firebase/analytics
    /// </summary>
    public class FirebaseAnalyticsLogService : IFirebaseAnalyticsLogService
    {
        private readonly IFirebaseAnalyticsService _service;

        public FirebaseAnalyticsLogService(IFirebaseAnalyticsService service)
        {
            _service = service;
        }

        public void Track(
            string message,
            AnalyticsAreas area = AnalyticsAreas.Info,
            AnalyticsSeverity severity = AnalyticsSeverity.Normal)
        {
        }

        public void TrackEvent(AnalyticsEvent analyticsEvent)
        {
            // Throws ArgumentOutOfRangeException for event names without a Firebase mapping,
            // before anything is sent.
            var eventName = MapEventId(analyticsEvent.Name);
            var parameters = MapParameters(analyticsEvent.Parameters);

            // With zero items nothing is added, and the event carries only its mapped parameters.
            if (analyticsEvent.Items.Count == 1)
            {
                var mapItem = analyticsEvent.Items[0];
                // If the parameters also hold an ItemId, the item's value replaces the existing
                // "item_id" key.
                parameters["item_id"] = mapItem.ItemId;
                // A null name or category leaves any value mapped from the parameters in place.
                // ItemName has no parameter mapping, so item_name can only come from here.
                if (mapItem.ItemName != null)
                {
                    parameters["item_name"] = mapItem.ItemName;
                }
                if (mapItem.ItemCategory != null)
                {
                    parameters["item_category"] = mapItem.ItemCategory;
                }
            }
            else if (analyticsEvent.Items.Count > 1)
            {
                // The Select is lazy, so the per-item dictionaries are rebuilt each time the
                // Firebase service enumerates the sequence. Items A1 named Cap and B2 give
                // [{item_id: A1, item_name: Cap}, {item_id: B2}].
                parameters.Add(
                    "items",
                    analyticsEvent.Items.Select(
                        item =>
                        {
                            var mappedItem = new Dictionary<string, object>
                            {
                                { "item_id", item.ItemId },
                            };

                            if (item.ItemName != null)
                            {
                                mappedItem.Add("item_name", item.ItemName);
                            }
                            if (item.ItemCategory != null)
                            {
                                mappedItem.Add("item_category", item.ItemCategory);
                            }

                            return mappedItem;
                        }));
            }

            SendFirebaseLogEvent(eventName, parameters);
        }

        /// <summary>
        /// Maps to Firebase's snake_case event names. Only these thirteen names are accepted; any
        /// other value throws.
        /// </summary>
        private static string MapEventId(AnalyticsEventName name)
        {
            switch (name)
            {
                case AnalyticsEventName.SelectContent:
                    return "select_content";
                case AnalyticsEventName.BeginTutorial:
                    return "tutorial_begin";
                case AnalyticsEventName.CompleteTutorial:
                    return "tutorial_complete";
                case AnalyticsEventName.SignUp:
                    return "sign_up";
                case AnalyticsEventName.Login:
                    return "login";
                case AnalyticsEventName.Search:
                    return "search";
                case AnalyticsEventName.ViewSearchResults:
                    return "view_search_results";
                case AnalyticsEventName.ViewItemList:
                    return "view_item_list";
                case AnalyticsEventName.ViewItem:
                    return "view_item";
                case AnalyticsEventName.Share:
                    return "share";
                case AnalyticsEventName.AddToWishlist:
                    return "add_to_wishlist";
                case AnalyticsEventName.BeginCheckout:
                    return "begin_checkout";
                case AnalyticsEventName.Purchase:
                    return "purchase";
                default:
                    throw new ArgumentOutOfRangeException(nameof(name));
            }
        }

        /// <summary>
        /// Builds a new string-keyed dictionary and leaves the event's own parameters unchanged. A
        /// null or empty input gives an empty dictionary.
        /// </summary>
        private static IDictionary<string, object> MapParameters(IDictionary<AnalyticsParameter, object> parameters)
        {
            var dictionary = new Dictionary<string, object>();
            if (parameters == null || parameters.Count <= 0)
            {
                return dictionary;
            }

            foreach (var item in parameters)
            {
                string key;
                switch (item.Key)
                {
                    case AnalyticsParameter.ItemId:
                        key = "item_id";
                        break;

                    case AnalyticsParameter.ItemCategory:
                        key = "item_category";
                        break;

                    case AnalyticsParameter.Value:
                        key = "value";
                        break;

                    case AnalyticsParameter.Currency:
                        key = "currency";
                        break;

                    case AnalyticsParameter.Quantity:
                        key = "quantity";
                        break;

                    case AnalyticsParameter.Method:
                        key = "method";
                        break;

                    case AnalyticsParameter.ContentType:
                        key = "content_type";
                        break;

                    case AnalyticsParameter.SearchTerm:
                        key = "search_term";
                        break;

                    // Parameter kinds not listed above get no key and are skipped below, rather
                    // than failing the event.
                    default:
                        key = null;
                        break;
                }

                if (key != null)
                {
                    // A duplicate key cannot occur here: each listed enum value maps to a distinct
                    // string, and the source dictionary's keys are unique.
                    dictionary.Add(key, item.Value);
                }
            }

            return dictionary;
        }

        private void SendFirebaseLogEvent(string eventId, IDictionary<string, object> parameters)
        {
            _service.LogEvent(eventId, parameters);
        }
    }
}
