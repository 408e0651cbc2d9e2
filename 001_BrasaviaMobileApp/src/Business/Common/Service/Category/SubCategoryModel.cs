/*
 * Subcategory entry; CategoryService sets HasSubCategories when the node has children.
 */
namespace Brasavia.Mobile.App.Business.Common.Service.Category
{
    public class SubCategoryModel : CategoryShortModel
    {
        public bool HasSubCategories { get; set; }
    }
}
