/*
 * Binds an animation to a visual element and runs it, turning any thrown exception into a false
 * result instead of letting it propagate.
 */
using System.Threading.Tasks;
using Brasavia.Mobile.App.Common.Animations.Base;
using Xamarin.Forms;

namespace Brasavia.Mobile.App.Common.Animations.Extensions
{
    public static class AnimationExtension
    {
        public static async Task<bool> Animate(this VisualElement visualElement, AnimationBase animation)
        {
            try
            {
                animation.Target = visualElement;
                await animation.Begin();
                return true;
            }
            catch
            {
                return false;
            }
        }
    }
}
