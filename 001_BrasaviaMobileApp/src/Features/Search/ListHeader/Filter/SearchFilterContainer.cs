/*
 * Holds a search filter's state: the selected filter groups, an in-stock flag, a sort key, the
 * query and paging. It turns the sort key into the separate sort field and direction strings that
 * a search request takes. The constructor starts with no groups and the recommended sort, so a new
 * container counts as empty.
 */
using Brasavia.Mobile.App.Business.Common.Service.Find;
using System;
using System.Collections.Generic;

namespace Brasavia.Mobile.App.Features.Search.ListHeader.Filter
{
    public class SearchFilterContainer
    {
        /// <summary>
        /// Based on the default hash code, so the value identifies this instance rather than its
        /// contents; two containers with equal settings normally get different ids.
        /// </summary>
        public int Id => GetHashCode();

        public SearchFilterContainer()
        {
            Groups = new List<SearchFilterGroup>();
            // The recommended sort maps to no sort field, so a fresh container reports IsEmpty as
            // true.
            SortKey = "SORT_RECOMMENDED";
        }

        public List<SearchFilterGroup> Groups { get; set; }

        public bool IsInStock { get; set; }

        public bool IsEmpty
        {
            get
            {
                // True only with in-stock off, no groups (null or zero), and either no sort field
                // or the recommended key. A key such as "SORT_PRICE_DESC" gives "price" and makes
                // the container non-empty.
                return !IsInStock
                       && (Groups == null || Groups.Count == 0)
                       && (string.IsNullOrEmpty(SortBy) || SortKey.Equals("SORT_RECOMMENDED", StringComparison.InvariantCultureIgnoreCase));
            }
        }

        public string SortBy
        {
            get
            {
                // Maps the sort key to a field name, ignoring case. A null, empty, recommended or
                // unrecognised key gives an empty string, and both price keys give "price".
                if (string.IsNullOrEmpty(SortKey))
                {
                    return string.Empty;
                }
                
                if (SortKey.Equals("SORT_RECOMMENDED", StringComparison.InvariantCultureIgnoreCase))
                {
                    return string.Empty;
                }
                
                if (SortKey.Equals("SORT_LOCATION", StringComparison.InvariantCultureIgnoreCase))
                {
                    return "location";
                }
                
                if (SortKey.Equals("SORT_NAME_ASC", StringComparison.InvariantCultureIgnoreCase))
                {
                    return "name";
                }
                
                if (SortKey.Equals("SORT_PRICE_ASC", StringComparison.InvariantCultureIgnoreCase)
                    || SortKey.Equals("SORT_PRICE_DESC", StringComparison.InvariantCultureIgnoreCase))
                {
                    return "price";
                }
                
                return string.Empty;
            }
        }
        
        public string SortDirection
        {
            get
            {
                // Only "SORT_PRICE_DESC" gives "desc". Any other non-empty key, including the
                // recommended or an unknown one, gives "asc", even when SortBy is empty.
                if (string.IsNullOrEmpty(SortKey))
                {
                    return string.Empty;
                }
                
                if (SortKey.Equals("SORT_PRICE_DESC", StringComparison.InvariantCultureIgnoreCase))
                {
                    return "desc";
                }
                
                return "asc";
            }
        }

        public string SortKey { get; set; }

        public string Query { get; set; }

        public int Offset { get; set; }

        public int PageSize { get; set; }
    }
}
