/*
 * Defines the start-page tile kinds and a service that lists all tile keys and asynchronously
 * reads or replaces the selected subset.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Brasavia.Mobile.App.Common.Service.Cache;
using Brasavia.Mobile.App.Common.Service.Settings;
using Brasavia.Mobile.App.Common.Service.Thread;
using Brasavia.Mobile.App.Features.Startup;
using Newtonsoft.Json;

namespace Brasavia.Mobile.App.Business.Startup.AppAreas
{
    public enum StartPageTileTypeEnum
    {
        /// <summary>
        /// Values start at 1, so a default enum value of zero matches no named tile.
        /// </summary>
        Store = 1,
        Cars = 2,
        Receipts = 3,
        WishLists = 4,
        FindParts = 5,
        DiscountCode = 6,
        Discover = 7
    };

    public interface IAppAreaService
    {
        IEnumerable<StartPageTileTypeEnum> AllTileKeys { get; }

        Task<IEnumerable<StartPageTileTypeEnum>> GetSelectedTileKeysAsync();

        /// <summary>
        /// Takes a concrete List, so the order of the passed keys is kept as the caller gives it.
        /// </summary>
        Task SetSelectedTileKeysAsync(List<StartPageTileTypeEnum> list);
    }
}
