/*
 * Display model for a category: the base id and name plus subcategories, which start as an empty
 * list.
 */
using System.Collections.Generic;

namespace Brasavia.Mobile.App.Business.Common.Service.Category
{
    public class CategoryModel : CategoryShortModel
    {
        public IEnumerable<SubCategoryModel> SubCategories { get; set; } = new List<SubCategoryModel>();
    }
}
