/*
 * Node of the API's category tree; CategoryService compares HaveArticles to 1 and allows
 * SubCategories to be null.
 */
using System.Collections.Generic;

namespace Brasavia.Mobile.App.Business.Common.Service.Category
{
    public class CategoryStructureDto
    {
        public int CategoryId { get; set; }
        public string Name { get; set; }
        public int HaveArticles { get; set; }
        public IEnumerable<CategoryStructureDto> SubCategories { get; set; }
    }
}
