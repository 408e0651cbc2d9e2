/*
 * Holds the selected start page tiles under the key "StartPage". There is no Create method, so a
 * newly constructed instance has a null SelectedTiles.
 */
using System.Collections.Generic;
using Brasavia.Mobile.App.Business.Startup.AppAreas;

namespace Brasavia.Mobile.App.Common.Service.Cache.User
{
    public class StartPageSettingsCacheItem : IUserAccountCacheItem
    {
        public static string CacheKey = "StartPage";

        public List<StartPageTileTypeEnum> SelectedTiles { get; set; }
    }
}
