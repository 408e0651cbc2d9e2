/*
 * Animates the target's background color from its current value to ToColor over Duration by
 * handing the interpolation to the ColorTo extension on the main thread.
 */
using System.Threading.Tasks;
using Brasavia.Mobile.App.Common.Animations.Base;
using Brasavia.Mobile.App.Common.Animations.Extensions;
using Xamarin.Forms;

namespace Brasavia.Mobile.App.Common.Animations
{
    public class ColorAnimation : AnimationBase
    {
        public static readonly BindableProperty ToColorProperty =
            BindableProperty.Create(nameof(ToColor), typeof(Color), typeof(ColorAnimation),
                Color.Default);

        public Color ToColor
        {
            get => (Color) GetValue(ToColorProperty);
            set => SetValue(ToColorProperty, value);
        }

        protected override Task BeginAnimation()
        {
            if (Target == null)
                throw new System.NullReferenceException("Null Target property.");

            // The start color is captured here, at call time.
            var fromColor = Target.BackgroundColor;

            // The returned task ends once the work is queued on the main thread, not when the
            // color change finishes.
            return Task.Run(() => Device.BeginInvokeOnMainThread(async () =>
                {
                    var targetInstance = Target.ColorTo(fromColor,
                        ToColor, c => Target.BackgroundColor = c, (uint) System.Convert.ToUInt32(Duration));
                    await targetInstance;
                }));
        }
    }
}
