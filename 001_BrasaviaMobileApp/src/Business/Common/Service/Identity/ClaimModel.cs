/*
 * One claim as a type and value pair, found by type in the identity model's lookups.
 */
namespace Brasavia.Mobile.App.Business.Common.Service.Identity
{
    public class ClaimModel
    {
        public string Type { get; set; }

        public string Value { get; set; }
    }
}
