/*
 * Two string code constants, Car and Mc, for vehicle lookups.
 */
namespace Brasavia.Mobile.App.Business.Common.Service.Lorderen
{
    public static class LorderenType
    {
        public const string Car = "BIL";
        public const string Mc = "MC";
    }
}
