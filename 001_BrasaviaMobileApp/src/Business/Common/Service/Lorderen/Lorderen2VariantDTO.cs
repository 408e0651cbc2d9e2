/*
 * Pairs a variant's integer id with its name.
 */
namespace Brasavia.Mobile.App.Business.Common.Service.Lorderen
{
    public class Lorderen2VariantDTO
    {
        public int VariantId { get; set; }
        public string VariantName { get; set; }
    }
}
