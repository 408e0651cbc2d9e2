/*
 * Defines the analytics vocabulary (areas, event names, parameters, severity levels and Facebook
 * event kinds) and a service that tracks either plain text messages or structured event objects.
 */
using Brasavia.Mobile.App.Features.Login;
using SkiaSharp;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Brasavia.Mobile.App.Common.Service.Logging
{
    public enum AnalyticsAreas
    {
        AppLifecycle,
        AppShell,
        Page,
        Settings,
        Login,
        Find,
        Info,
        Customer,
        Performance,
        Developer,
        ServiceApi,
        Image
    }
    
    /// <summary>
    /// Event names used by Google Analytics.
    /// </summary>
    public enum AnalyticsEventName
    {
        SelectContent,
        BeginTutorial,
        CompleteTutorial,
        SignUp,
        Login,
        Search,
        ViewSearchResults,
        ViewItemList,
        ViewItem,
        Share,
        AddToWishlist,
        BeginCheckout,
        Purchase
    }
    
    
    public enum AnalyticsParameter
    {
        ItemId,
        ItemName,
        ItemCategory,
        Value,
        Currency,
        Quantity,
        Method,
        ContentType,
        SearchTerm
    }
    
    /// <summary>
    /// Severity for analytics.
    /// </summary>
    public enum AnalyticsSeverity
    {
        /// <summary>
        /// Starts at 1, so zero is not a named severity; Track uses Normal unless told otherwise.
        /// </summary>
        Normal = 1,
        Detailed = 2
    }
    
    /// <summary>
    /// Set of events that can be tracked by Facebook.
    /// </summary>
    public enum FacebookStandardAppEvent
    {
        AddedToCart,
        AddedToWishlist,
        CompletedTutorial,
        InitiatedCheckout,
        Purchase,
        Searched,
        ViewedContent
    }

    public interface IAnalyticsService
    {
        /// <summary>
        /// Area and severity are optional, so a call with only a message logs it under the Info
        /// area at Normal severity.
        /// </summary>
        void Track(
            string message, 
            AnalyticsAreas area = AnalyticsAreas.Info, 
            AnalyticsSeverity severity = AnalyticsSeverity.Normal);
        /// <summary>
        /// Takes a whole event object, unlike Track, which takes a text message with an area and a
        /// severity.
        /// </summary>
        void TrackEvent(AnalyticsEvent analyticsEvent);
    }
}
