using Xamarin.Forms;

namespace Brasavia.Mobile.App.Common.Effects
{
    public class DisableOverScrollEffect : RoutingEffect
    {
        /// <summary>
        /// The effect is resolved by the name "Brasavia.DisableOverScrollEffect"; the platform
        /// export must use the same group and name, or the effect has no effect.
        /// </summary>
        public DisableOverScrollEffect() : base(EffectConstants.EffectGroupName + "." +
                                                nameof(DisableOverScrollEffect))
        {
        }
    }
}
