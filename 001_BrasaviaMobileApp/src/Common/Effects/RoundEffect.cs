using Xamarin.Forms;

namespace Brasavia.Mobile.App.Common.Effects
{
    public class RoundEffect : RoutingEffect
    {
        /// <summary>
        /// Resolved as "Brasavia.RoundEffect"; it must match the exported platform effect.
        /// </summary>
        public RoundEffect() : base(EffectConstants.EffectGroupName + "." +
                                    nameof(RoundEffect))
        {

        }
    }
}
