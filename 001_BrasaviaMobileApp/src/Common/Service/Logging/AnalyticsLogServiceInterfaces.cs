namespace Brasavia.Mobile.App.Common.Service.Logging
{
    /// <summary>
    /// The analytics sinks that CombinedAnalyticsService sends every message and event to; each
    /// has the members of IAnalyticsService.
    /// </summary>
    public interface IFirebaseAnalyticsLogService : IAnalyticsService
    {
    }

    public interface IFacebookAnalyticsLogService : IAnalyticsService
    {
    }

    public interface IAppCenterAnalyticsService : IAnalyticsService
    {
    }
}
