/*
 * A view model for one selectable home-screen tile, built from a tile type and an initial selected
 * state. Id, Title and Description are all derived from the read-only TileType. Title and
 * Description map each of the seven known tile types to a localized resource string. Any other
 * enum value yields an empty string, so such a tile shows a blank title and description.
 */
using Brasavia.Mobile.App.Business.Startup.AppAreas;
using Brasavia.Mobile.App.Common;
using Brasavia.Mobile.App.Common.Service.Localization;
using Xamarin.Essentials;

namespace Brasavia.Mobile.App.Features.Profile.Pages
{
    public class HomeSettingsTileViewModel : ListItemMinimalBaseViewModel
    {
        /// <summary>
        /// The tile type is fixed for the life of the object, while the selected state stays
        /// writable for the settings screen to change.
        /// </summary>
        public HomeSettingsTileViewModel(StartPageTileTypeEnum tileType, bool selected)
        {
            TileType = tileType;
            Selected = selected;
        }

        public StartPageTileTypeEnum TileType { get; }
        /// <summary>
        /// Plain auto-property: assigning it raises no change notification from this class.
        /// </summary>
        public bool Selected { get; set; }

        /// <summary>
        /// Uses the enum member name, so StartPageTileTypeEnum.Store gives "Store"; a value with no
        /// named member gives its number as text.
        /// </summary>
        public string Id => TileType.ToString();

        public string Title
        {
            get
            {
                // Reads AppResources on each access, so the string follows the current resource
                // culture; for example, Cars returns AppResources.AppAreas_Car.
                return TileType switch
                {
                    StartPageTileTypeEnum.Store => AppResources.AppAreas_Store,
                    StartPageTileTypeEnum.Cars => AppResources.AppAreas_Car,
                    StartPageTileTypeEnum.Receipts => AppResources.AppAreas_Receipts,
                    StartPageTileTypeEnum.WishLists => AppResources.AppAreas_MyLists,
                    StartPageTileTypeEnum.FindParts => AppResources.AppAreas_FindParts,
                    StartPageTileTypeEnum.DiscountCode => AppResources.AppAreas_DiscountCode,
                    StartPageTileTypeEnum.Discover => AppResources.AppAreas_Discover,
                    _ => string.Empty,
                };
            }
        }

        public string Description
        {
            get
            {
                // Uses the same seven cases as Title, so every tile type that has a title also has
                // a description.
                return TileType switch
                {
                    StartPageTileTypeEnum.Store => AppResources.AppAreas_Store_Description,
                    StartPageTileTypeEnum.Cars => AppResources.AppAreas_CarDescription,
                    StartPageTileTypeEnum.Receipts => AppResources.AppAreas_Receipts_Description,
                    StartPageTileTypeEnum.WishLists => AppResources.AppAreas_MyListsDescription,
                    StartPageTileTypeEnum.FindParts => AppResources.AppAreas_FindPartsDescription,
                    StartPageTileTypeEnum.DiscountCode => AppResources.AppAreas_DiscountCode_Description,
                    StartPageTileTypeEnum.Discover => AppResources.AppAreas_Discover_Description,
                    _ => string.Empty,
                };
            }
        }
    }
}
