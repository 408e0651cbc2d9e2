/*
 * Tweens a color between two values with the Xamarin.Forms Animate extension and exposes the end
 * of the tween as a task.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Brasavia.Mobile.App.Common.Animations.Extensions
{
    public static class ColorExtensions
    {
        public static Task<bool> ColorTo(this VisualElement self,
            Color fromColor, Color toColor, Action<Color> callback,
            uint length = 250, Easing easing = null)
        {
            // Linear blend per channel: for R going from 0 to 1, t = 0.25 gives 0.25.
            Color transform(double t) =>
                Color.FromRgba(fromColor.R + t * (toColor.R - fromColor.R),
                    fromColor.G + t * (toColor.G - fromColor.G),
                    fromColor.B + t * (toColor.B - fromColor.B),
                    fromColor.A + t * (toColor.A - fromColor.A));
            
            return ColorAnimation(self, "ColorTo", transform, callback,
                length, easing);
        }

        /// <summary>
        /// Stops only animations started under the "ColorTo" name, which is the name ColorTo uses.
        /// </summary>
        public static void CancelAnimation(this VisualElement self) =>
            self.AbortAnimation("ColorTo");

        private static Task<bool> ColorAnimation(VisualElement element, string name,
            Func<double, Color> transform, Action<Color> callback,
            uint length, Easing easing)
        {
            var easing1 = easing ?? Easing.Linear;
            var taskCompletionSource = new TaskCompletionSource<bool>();
            // The task result is Animate's finished flag, which is true when the animation was
            // cancelled, for example by CancelAnimation.
            element.Animate(name, transform, callback, length: length, easing: easing1,
                finished: (v, c) => taskCompletionSource.SetResult(c));
            return taskCompletionSource.Task;
        }
    }
}
