/*
 * An id with an optional parent id and a type string.
 */
namespace Brasavia.Mobile.App.Business.Common.Service.Category
{
    public class StructureDto
    {
        public int Id { get; set; }
        public int? ParentId { get; set; }
        public string Type { get; set; }
    }
}
