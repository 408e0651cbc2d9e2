/*
 * Fades the target in while sliding it 50 units back to its current vertical offset, with both
 * parts easing out cubically over Duration.
 */
using System;
using System.Threading.Tasks;
using Brasavia.Mobile.App.Common.Animations.Base;
using Xamarin.Forms;

namespace Brasavia.Mobile.App.Common.Animations
{
    public class FadeInAnimation : AnimationBase
    {
        public enum FadeDirection
        {
            Up,
            Down
        }

        public static readonly BindableProperty DirectionProperty =
            BindableProperty.Create(nameof(Direction), typeof(FadeDirection), typeof(FadeInAnimation),
                FadeDirection.Up);

        public FadeDirection Direction
        {
            get => (FadeDirection) GetValue(DirectionProperty);
            set => SetValue(DirectionProperty, value);
        }

        protected override Task BeginAnimation()
        {
            if (Target == null)
                throw new System.NullReferenceException("Null Target property.");

            // The task ends once the animation is queued on the main thread; it does not wait for
            // the fade to finish.
            return Task.Run(() =>
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    // Runs under the "FadeIn" name, updating every 16 ms for Duration
                    // milliseconds.
                    Target.Animate("FadeIn", FadeIn(), 16, (uint) Convert.ToUInt32(Duration));
                });
            });
        }

        internal Animation FadeIn()
        {
            var animation = new Xamarin.Forms.Animation();

            animation.WithConcurrent(
                f => Target.Opacity = f,
                0,
                1,
                Xamarin.Forms.Easing.CubicOut);

            // The offset is read when the animation is built. With TranslationY 0, Direction Up
            // moves it from 50 to 0 and Down moves it from -50 to 0.
            animation.WithConcurrent((Action<double>) (f => Target.TranslationY = f),
                Target.TranslationY + (Direction == FadeDirection.Up ? 50 : -50),
                Target.TranslationY,
                Xamarin.Forms.Easing.CubicOut);

            return animation;
        }
    }
}
