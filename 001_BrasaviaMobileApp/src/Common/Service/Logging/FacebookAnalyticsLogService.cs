/*
 * Translates app analytics events into Facebook standard app events. FacebookAnalyticsLogService
 * passes structured events to an injected IFacebookAnalyticsService. The abstract base does the
 * translation: it picks a Facebook event for six event names and fills a parameter container that
 * the subclass creates through CreateEventParameters. It then hands that container to the
 * subclass's abstract LogEvent overload for sending. Subclasses supply only parameter storage and
 * sending, while the mapping rules stay shared here.
 */
using System.Linq;

namespace Brasavia.Mobile.App.Common.Service.Logging
{
    public class FacebookAnalyticsLogService : IFacebookAnalyticsLogService
    {
        private readonly IFacebookAnalyticsService _service;

        public FacebookAnalyticsLogService(IFacebookAnalyticsService service)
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
            _service.LogEvent(analyticsEvent);
        }
    }

    public abstract class FacebookAnalyticsServiceBase : IFacebookAnalyticsService
    {
        /// <summary>
        /// Sent as the content type for every translated event except CompletedTutorial.
        /// </summary>
        protected const string ContentType = "product";

        public virtual void LogEvent(AnalyticsEvent analyticsEvent)
        {
            FacebookStandardAppEvent? eventName;

            switch (analyticsEvent.Name)
            {
                case AnalyticsEventName.AddToWishlist:
                    eventName = FacebookStandardAppEvent.AddedToWishlist;
                    break;
                case AnalyticsEventName.BeginCheckout:
                    eventName = FacebookStandardAppEvent.InitiatedCheckout;
                    break;
                case AnalyticsEventName.Purchase:
                    eventName = FacebookStandardAppEvent.Purchase;
                    break;
                case AnalyticsEventName.Search:
                    eventName = FacebookStandardAppEvent.Searched;
                    break;
                case AnalyticsEventName.CompleteTutorial:
                    eventName = FacebookStandardAppEvent.CompletedTutorial;
                    break;
                case AnalyticsEventName.ViewItem:
                    eventName = FacebookStandardAppEvent.ViewedContent;
                    break;
                // Any other name, such as Login or Share, has no Facebook counterpart and is
                // dropped without logging anything.
                default:
                    return;
            }

            if (!eventName.HasValue)
            {
                return;
            }

            // A new container is requested for each call. The case below fills it and passes it to
            // the abstract LogEvent overload.
            var parameters = CreateEventParameters();
            switch (eventName.Value)
            {
                case FacebookStandardAppEvent.AddedToWishlist:
                    // Requires at least one item; an empty Items list throws
                    // ArgumentOutOfRangeException here. Only the first item is sent.
                    var item1 = analyticsEvent.Items[0];
                    // Serialized to JSON such as {"id":"A1","name":"Cap","quantity":2}. A missing
                    // name is written as null, and quantity falls back to 0 unless the parameter
                    // is stored as an int.
                    var content1 = new
                    {
                        id = item1.ItemId,
                        name = item1.ItemName,
                        quantity = Val(analyticsEvent, AnalyticsParameter.Quantity, 0)
                    };

                    parameters.AddContentIdParameter(item1.ItemId);
                    parameters.AddContentTypeParameter(ContentType);
                    parameters.AddContentParameter(Newtonsoft.Json.JsonConvert.SerializeObject(content1));

                    LogEvent(
                        eventName.Value,
                        parameters);
                    break;

                case FacebookStandardAppEvent.CompletedTutorial:

                    parameters.AddSuccessParameter(true);

                    LogEvent(
                        FacebookStandardAppEvent.CompletedTutorial,
                        parameters);
                    break;

                case FacebookStandardAppEvent.InitiatedCheckout:

                    // The value must be stored as a double. An int or decimal fails the type test
                    // in Val and becomes 0.0. Currency falls back to "SEK" when it is missing or
                    // not a string.
                    var value = Val(analyticsEvent, AnalyticsParameter.Value, 0.0d);
                    var currency = Val(analyticsEvent, AnalyticsParameter.Currency, "SEK");
                    // This is a deferred query, so it is enumerated twice below: once for Count
                    // and once for serialization. For example, items A1 and B2 give 2 and
                    // ["A1","B2"].
                    var cartItems1 = analyticsEvent.Items.Select(i => i.ItemId);

                    parameters.AddCurrencyParameter(currency);
                    parameters.AddPaymentInfoAvailableParameter(false);
                    parameters.AddContentTypeParameter(ContentType);
                    parameters.AddNumItemsParameter(cartItems1.Count());
                    parameters.AddContentIdParameter(Newtonsoft.Json.JsonConvert.SerializeObject(cartItems1));

                    // The same filled container is logged twice, first as AddedToCart and then as
                    // InitiatedCheckout, and both carry the value to sum. Only this case marks
                    // payment info as unavailable.
                    LogEvent(
                        FacebookStandardAppEvent.AddedToCart,
                        parameters,
                        value);

                    LogEvent(
                        FacebookStandardAppEvent.InitiatedCheckout,
                        parameters,
                        value);
                    break;

                case FacebookStandardAppEvent.Purchase:

                    // The value is passed as the amount to sum, with the currency.
                    var value3 = Val(analyticsEvent, AnalyticsParameter.Value, (double)0);
                    var currency3 = Val(analyticsEvent, AnalyticsParameter.Currency, "SEK");
                    var cartItems3 = analyticsEvent.Items.Select(i => i.ItemId);

                    // Unlike the checkout case, no payment-info flag is added and only one
                    // Purchase event is logged.
                    parameters.AddCurrencyParameter(currency3);
                    parameters.AddContentTypeParameter(ContentType);
                    parameters.AddNumItemsParameter(cartItems3.Count());
                    parameters.AddContentIdParameter(Newtonsoft.Json.JsonConvert.SerializeObject(cartItems3));

                    LogEvent(
                        FacebookStandardAppEvent.Purchase,
                        parameters,
                        value3);
                    break;

                case FacebookStandardAppEvent.Searched:

                    // A missing or non-string search term is sent as an empty string. Success is
                    // reported as true whatever the search returned.
                    var searchString = Val(analyticsEvent, AnalyticsParameter.SearchTerm, "");

                    parameters.AddSearchStringParameter(searchString);
                    parameters.AddSuccessParameter(true);
                    parameters.AddContentTypeParameter(ContentType);

                    LogEvent(
                        eventName.Value,
                        parameters);
                    break;

                case FacebookStandardAppEvent.ViewedContent:

                    // Same precondition as the wishlist case: at least one item must exist, and
                    // only the first is used. The content JSON here has no quantity.
                    var view = analyticsEvent.Items[0];

                    var content2 = new
                    {
                        id = view.ItemId,
                        name = view.ItemName
                    };

                    parameters.AddContentIdParameter(view.ItemId);
                    parameters.AddContentTypeParameter(ContentType);
                    parameters.AddContentParameter(Newtonsoft.Json.JsonConvert.SerializeObject(content2));

                    LogEvent(
                        FacebookStandardAppEvent.ViewedContent,
                        parameters);
                    break;
            }
        }

        /// <summary>
        /// Returns the stored value only if the key is present and the boxed value passes "is T";
        /// otherwise it returns the default. For example, a Quantity stored as long 2 read with T
        /// int gives 0, because a boxed long is not an int.
        /// </summary>
        private static T Val<T>(AnalyticsEvent analyticsEvent, AnalyticsParameter key, T defaultValue)
        {
            if (analyticsEvent.Parameters.TryGetValue(key, out object val) && val is T cVal)
            {
                return cVal;
            }

            return defaultValue;
        }

        /// <summary>
        /// Called once per translated event to get the container that the switch cases fill.
        /// </summary>
        protected abstract ILogEventParameters CreateEventParameters();

        /// <summary>
        /// Implemented by the platform subclass to send the event. valueToSum is passed only for
        /// AddedToCart, InitiatedCheckout and Purchase, and is null for the rest.
        /// </summary>
        protected abstract void LogEvent(FacebookStandardAppEvent eventId, ILogEventParameters parameters, double? valueToSum = null);

        /// <summary>
        /// Lets the shared mapping add typed Facebook parameters without knowing the platform's own
        /// parameter types.
        /// </summary>
        protected interface ILogEventParameters
        {
            void AddContentParameter(string content);

            void AddContentIdParameter(string contentId);

            void AddContentTypeParameter(string contentType);

            void AddCurrencyParameter(string currency);

            void AddNumItemsParameter(int numItems);

            void AddSuccessParameter(bool success);

            void AddSearchStringParameter(string searchString);

            void AddPaymentInfoAvailableParameter(bool available);
        }
    }
}
