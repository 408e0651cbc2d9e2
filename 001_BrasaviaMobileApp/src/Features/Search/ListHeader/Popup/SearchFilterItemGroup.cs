/*
 * Holds the filter value view models of one filter group, identified by Id, with a localized
 * display name.
 */
using Brasavia.Mobile.App.Common;
using Brasavia.Mobile.App.Common.Service.Localization;
using GalaSoft.MvvmLight;

namespace Brasavia.Mobile.App.Features.Search.ListHeader.Popup
{
    public class SearchFilterItemGroup : GroupObservableRangeCollection<SearchFilterItemViewModel>, IListItem, IViewModel
    {
        public string Id { get; set; }
        /// <summary>
        /// Looks up "FilterGroup_" plus Id and falls back to the raw Id when that lookup returns
        /// null, so Id "brand" with no entry shows "brand".
        /// </summary>
        public string Name => Localizer.GetString("FilterGroup_" + Id, false) ?? Id;
    }
}
