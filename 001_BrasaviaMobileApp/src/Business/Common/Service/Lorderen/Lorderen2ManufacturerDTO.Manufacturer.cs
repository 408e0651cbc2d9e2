/*
 * Pairs a manufacturer's external integer id with its name.
 */
namespace Brasavia.Mobile.App.Business.Common.Service.Lorderen
{
    public class Lorderen2ManufacturerDTO
    {
        public int ExternalId { get; set; }
        public string Name { get; set; }
    }
}
