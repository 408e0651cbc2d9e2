/*
 * Holds the group prefix that routing effect names are joined to.
 */
namespace Brasavia.Mobile.App.Common.Effects
{
    public class EffectConstants
    {
        public const string EffectGroupName = "Brasavia";
    }
}
