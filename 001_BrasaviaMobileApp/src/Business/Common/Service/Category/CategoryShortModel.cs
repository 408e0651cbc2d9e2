/*
 * Id, kept as a string, and name, shared by the category and subcategory models.
 */
namespace Brasavia.Mobile.App.Business.Common.Service.Category
{
    public class CategoryShortModel
    {
        public string Id { get; set; }
        public string Name { get; set; }
    }
}
