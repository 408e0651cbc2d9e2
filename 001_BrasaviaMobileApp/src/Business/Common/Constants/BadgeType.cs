/*
 * Badge categories; Unclassified is first, so it is the default zero value.
 */
namespace Brasavia.Mobile.App.Business.Common.Constants
{
    public enum BadgeType
    {
        Unclassified,
        Ordinary,
        Energy,
        RadOchRon,
    }
}
