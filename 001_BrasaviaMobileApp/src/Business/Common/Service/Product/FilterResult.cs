/*
 * Shapes for filtering product lists. FilterProperty names one property and the values chosen for
 * it, and ProductListFilter gathers nullable flags, sort keys and properties. FilterResult<T>
 * carries a page of results with a total count and a filter.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;

namespace Brasavia.Mobile.App.Business.Common.Service.Product
{
    public class FilterProperty
    {
        public int PropertyId { get; set; }

        public string Name { get; set; }

        public string Unit { get; set; }

        public IEnumerable<string> Values { get; set; }
    }

    public class ProductListFilter
    {
        public bool? IsNew { get; set; }
        public bool? IsTested { get; set; }
        public bool? IsPriceReduced { get; set; }
        public bool? ShouldShowOnlyAvailableProductsForSelectedStore { get; set; }
        /// <summary>
        /// Defaults keep Sort and FilterProperties non-null on a new instance; GetJsonFilter in
        /// ProductService applies the same defaults again when a caller has set them to null.
        /// </summary>
        public IEnumerable<string> Sort { get; set; } = new[] { "SORT_RECOMMENDED" };
        public IEnumerable<FilterProperty> FilterProperties { get; set; } = Enumerable.Empty<FilterProperty>();
    }

    public class FilterResult<T>
    {
        public IEnumerable<T> Result { get; set; }

        public int Total { get; set; }

        public ProductListFilter Filter { get; set; }
    }
}
