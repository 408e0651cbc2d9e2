using System.Collections.Generic;

namespace Brasavia.Mobile.App.Business.Common.Service.Find
{
    /// <summary>
    /// Parameters of one search request. From and Take page the hits; SortDir is "asc" or "desc".
    /// </summary>
    public class SearchFilter
    {
        public string Query { get; set; }

        public int StoreId { get; set; }

        public string LanguageCode { get; set; }

        public int From { get; set; }

        public int Take { get; set; }

        public string SortBy { get; set; }

        public string SortDir { get; set; }

        public bool IsInStock { get; set; }

        public IEnumerable<SearchFilterGroup> FilterGroups { get; set; } = new List<SearchFilterGroup>();

        public IEnumerable<string> ClearanceIds { get; set; }
    }
}
