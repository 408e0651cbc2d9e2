namespace Brasavia.Mobile.App.Common.Service.Cache.User
{
    /// <summary>
    /// Marker for items kept in the user's account cache.
    /// </summary>
    public interface IUserAccountCacheItem
    {
    }
}
