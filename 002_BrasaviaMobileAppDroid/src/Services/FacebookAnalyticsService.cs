/*
 * Turns the shared analytics base class's standard events into Facebook App Events calls. LogEvent
 * expects parameters created by CreateEventParameters: each one wraps a single Android Bundle,
 * filled through the ILogEventParameters methods under Facebook's parameter keys. LogEvent then
 * maps the event id to a Facebook event name and sends that Bundle.
 */
using System.Collections.Generic;
using Android.OS;
using Xamarin.Facebook.AppEvents;
using Java.Math;
using Java.Util;
using Xamarin.Forms.Internals;

namespace Brasavia.Mobile.App.Droid.Services
{
    [Preserve(AllMembers = true)]
    public class FacebookAnalyticsService : Common.Service.Logging.FacebookAnalyticsServiceBase
    {
        readonly AppEventsLogger _appEvents = null;

        public FacebookAnalyticsService()
        {
            _appEvents = AppEventsLogger.NewLogger(Android.App.Application.Context);
        }

        protected override ILogEventParameters CreateEventParameters() => new BundleLogEventParameters();

        protected override void LogEvent(Common.Service.Logging.FacebookStandardAppEvent eventId, ILogEventParameters parameters, double? valueToSum = null)
        {
            // The as-cast yields null for any other ILogEventParameters implementation, and
            // reading Bundle then throws NullReferenceException.
            var bundle = (parameters as BundleLogEventParameters).Bundle;
            switch (eventId)
            {
                case Common.Service.Logging.FacebookStandardAppEvent.AddedToCart:
                    // A missing valueToSum is sent as 0.
                    _appEvents.LogEvent("fb_mobile_add_to_cart", valueToSum.GetValueOrDefault(), bundle);
                    return;
                case Common.Service.Logging.FacebookStandardAppEvent.Purchase:
                    // The currency code comes from the key written by AddCurrencyParameter. Java's
                    // Currency.GetInstance throws for a null or unrecognised code, so a purchase
                    // needs a valid code.
                    var currency = bundle.GetString("fb_currency");
                    // Purchases go through LogPurchase, with the amount as a BigDecimal built from
                    // the double.
                    _appEvents.LogPurchase(BigDecimal.ValueOf(valueToSum.GetValueOrDefault()), Currency.GetInstance(currency), bundle);
                    return;
                case Common.Service.Logging.FacebookStandardAppEvent.InitiatedCheckout:
                    _appEvents.LogEvent("fb_mobile_initiated_checkout", valueToSum.GetValueOrDefault(), bundle);
                    return;
                case Common.Service.Logging.FacebookStandardAppEvent.AddedToWishlist:
                    // Wishlist, tutorial, search and content-view events ignore valueToSum. Event
                    // ids without a case log nothing.
                    _appEvents.LogEvent("fb_mobile_add_to_wishlist", bundle);
                    return;
                case Common.Service.Logging.FacebookStandardAppEvent.CompletedTutorial:
                    _appEvents.LogEvent("fb_mobile_tutorial_completion", bundle);
                    break;
                case Common.Service.Logging.FacebookStandardAppEvent.Searched:
                    _appEvents.LogEvent("fb_mobile_search", bundle);
                    break;
                case Common.Service.Logging.FacebookStandardAppEvent.ViewedContent:
                    _appEvents.LogEvent("fb_mobile_content_view", bundle);
                    break;
            }
        }

        class BundleLogEventParameters : ILogEventParameters
        {
            /// <summary>
            /// One Bundle per parameters object; calling the same Add method twice overwrites that
            /// key.
            /// </summary>
            public Bundle Bundle { get; private set; } = new Bundle();

            public void AddContentIdParameter(string contentId)
                => Bundle.PutString("fb_content_id", contentId);
            public void AddContentParameter(string content)
                => Bundle.PutString("fb_content", content);
            public void AddContentTypeParameter(string contentType)
                => Bundle.PutString("fb_content_type", contentType);
            public void AddCurrencyParameter(string currency)
                => Bundle.PutString("fb_currency", currency);
            public void AddNumItemsParameter(int numItems)
                => Bundle.PutInt("fb_num_items", numItems);
            /// <summary>
            /// Booleans are stored as ints, 1 for true and 0 for false.
            /// </summary>
            public void AddSuccessParameter(bool success)
                => Bundle.PutInt("fb_success", success ? 1 : 0);
            public void AddSearchStringParameter(string searchString)
                => Bundle.PutString("fb_search_string", searchString);
            public void AddPaymentInfoAvailableParameter(bool available)
                => Bundle.PutInt("fb_payment_info_available", available ? 1 : 0);
        }
    }
}
