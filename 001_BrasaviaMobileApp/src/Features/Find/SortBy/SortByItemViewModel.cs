/*
 * Represents one sort option in a list, pairing a fixed key with a localized title and a selection
 * flag. Title is not stored: each read recomputes it from Id through GetSortByText.
 */
using System;
using Brasavia.Mobile.App.Common;
using Brasavia.Mobile.App.Common.Service.Localization;

namespace Brasavia.Mobile.App.Features.Find.SortBy
{
    public class SortByItemViewModel : ListItemMinimalBaseViewModel
    {
        private bool _selected;

        /// <summary>
        /// Id is fixed at construction, so an item's title cannot change after it is created.
        /// </summary>
        public SortByItemViewModel(string id)
        {
            Id = id;
        }

        public string Id { get; }

        public string Title => GetSortByText(Id);

        public bool Selected
        {
            get => _selected;
            set => Set(ref _selected, value);
        }

        /// <summary>
        /// Compares the key case-insensitively against five known keys. For example,
        /// "sort_price_asc" returns the PriceAsc resource text. A null, empty or unrecognised key
        /// returns an empty string.
        /// </summary>
        private string GetSortByText(string key)
        {
            if (string.IsNullOrEmpty(key))
            {
                return string.Empty;
            }
            if (key.Equals("SORT_RECOMMENDED", StringComparison.InvariantCultureIgnoreCase))
            {
                return AppResources.FilterProductsPopup_Recommended;
            }
            if (key.Equals("SORT_LOCATION", StringComparison.InvariantCultureIgnoreCase))
            {
                return AppResources.FilterProductsPopup_Location;
            }
            if (key.Equals("SORT_PRICE_ASC", StringComparison.InvariantCultureIgnoreCase))
            {
                return AppResources.FilterProductsPopup_PriceAsc;
            }
            if (key.Equals("SORT_PRICE_DESC", StringComparison.InvariantCultureIgnoreCase))
            {
                return AppResources.FilterProductsPopup_PriceDesc;
            }
            if (key.Equals("SORT_NAME_ASC", StringComparison.InvariantCultureIgnoreCase))
            {
                return AppResources.FilterProductsPopup_NameAsc;
            }
            return string.Empty;
        }
    }
}
