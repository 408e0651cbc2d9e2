/*
 * Result of GetProductsInCategory: the mapped products of one requested page, the total count
 * reported by the service, and the filter returned with them.
 */
using System.Collections.Generic;

namespace Brasavia.Mobile.App.Business.Common.Service.Product
{
    public class ProductListModel
    {
        public IEnumerable<ProductModel> Products { get; set; }

        public int TotalProducts { get; set; }
        public ProductListFilter Filter { get; set; }
    }
}
