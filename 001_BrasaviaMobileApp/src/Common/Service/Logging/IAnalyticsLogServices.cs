namespace Brasavia.Mobile.App.Common.Service.Logging
{
    /// <summary>
    /// The analytics sinks that CombinedAnalyticsService sends to; each takes what IAnalyticsService takes.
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
