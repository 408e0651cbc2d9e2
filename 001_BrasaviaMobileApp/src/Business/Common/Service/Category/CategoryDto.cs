/*
 * Holds one category: id, name, optional master and parent ids, path and children as strings, and
 * object links to its parent and its subcategories, so the tree can be walked both ways.
 */
using System.Collections.Generic;

namespace Brasavia.Mobile.App.Business.Common.Service.Category
{
    public class CategoryDto
    {
        public int CategoryId { get; set; }
        public string Name { get; set; }
        public int? MasterCategoryId { get; set; }
        public int? ParentCategoryId { get; set; }
        public string CategoryPath { get; set; }
        public string CategoryChildren { get; set; }
        public CategoryDto Parent { get; set; }
        public IEnumerable<CategoryDto> SubCategories { get; set; }

    }
}
