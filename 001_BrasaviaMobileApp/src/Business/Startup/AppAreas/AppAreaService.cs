/*
 * Stores the user's chosen start-page tiles in the user account cache and falls back to a fixed
 * five-tile list when nothing is stored. Saving replaces the stored list and then broadcasts an
 * AppAreaOrderChangedMessage on the default messenger.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Brasavia.Mobile.App.Business.Startup.AppAreas.Message;
using Brasavia.Mobile.App.Common.Service.Cache.User;
using GalaSoft.MvvmLight.Messaging;

namespace Brasavia.Mobile.App.Business.Startup.AppAreas
{
    public class AppAreaService : IAppAreaService
    {
        private readonly IUserAccountCache _userAccountCache;

        public AppAreaService(IUserAccountCache userAccountCache)
        {
            _userAccountCache = userAccountCache;
        }

        /// <summary>
        /// All enum values in a new array on each read, whatever the user selected.
        /// </summary>
        public IEnumerable<StartPageTileTypeEnum> AllTileKeys => (StartPageTileTypeEnum[]) Enum.GetValues(typeof(StartPageTileTypeEnum));

        public async Task<IEnumerable<StartPageTileTypeEnum>> GetSelectedTileKeysAsync()
        {
            var selectedTiles = await _userAccountCache
                .GetAsync(StartPageSettingsCacheItem.CacheKey, CreateDefault)
                .ConfigureAwait(false);

            // A null cache result falls back to the same default tiles.
            if (selectedTiles == null)
            {
                return CreateDefault().SelectedTiles;
            }


            return selectedTiles.SelectedTiles;
        }

        public async Task SetSelectedTileKeysAsync(List<StartPageTileTypeEnum> list)
        {
            // Null input is ignored: nothing is saved and no message is sent.
            if (list == null)
            {
                return;
            }

            var item = new StartPageSettingsCacheItem()
            {
                SelectedTiles = list,
            };
            await _userAccountCache.SetAsync(StartPageSettingsCacheItem.CacheKey, item).ConfigureAwait(false);
            // Sent after the save finishes; with ConfigureAwait(false) this may run off the UI
            // thread.
            Messenger.Default.Send(new AppAreaOrderChangedMessage(this));
        }

        private StartPageSettingsCacheItem CreateDefault()
        {
            // Default order: Store, Discover, WishLists, FindParts, Cars.
            return new StartPageSettingsCacheItem() { SelectedTiles = new List<StartPageTileTypeEnum> { StartPageTileTypeEnum.Store,
                StartPageTileTypeEnum.Discover, StartPageTileTypeEnum.WishLists , StartPageTileTypeEnum.FindParts, StartPageTileTypeEnum.Cars } };
        }
    }
}
