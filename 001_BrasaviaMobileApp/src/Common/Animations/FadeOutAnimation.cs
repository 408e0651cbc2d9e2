/*
 * Fades the target out over Duration while moving it 50 units from its current vertical offset,
 * leaving it transparent and shifted afterwards.
 */
using System;
using System.Threading.Tasks;
using Brasavia.Mobile.App.Common.Animations.Base;
using Xamarin.Forms;

namespace Brasavia.Mobile.App.Common.Animations
{
    public class FadeOutAnimation : AnimationBase
    {
        public enum FadeDirection
        {
            Up,
            Down
        }
        
        public static readonly BindableProperty DirectionProperty =
            BindableProperty.Create(nameof(Direction), typeof(FadeDirection), typeof(FadeOutAnimation),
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
            
            // Returns once the animation is queued on the main thread, not when it ends.
            return Task.Run(() =>
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    Target.Animate("FadeOut", FadeOut(), 16, (uint) Convert.ToUInt32(Duration));
                });
            });
        }
        
        internal Animation FadeOut()
        {
            var animation = new Xamarin.Forms.Animation();

            // No easing is passed here, unlike FadeInAnimation, which uses CubicOut.
            animation.WithConcurrent(f => Target.Opacity = f, 1, 0);
            // With TranslationY 0, Direction Up moves it from 0 to 50 and Down moves it from 0 to
            // -50.
            animation.WithConcurrent((Action<double>) (f => Target.TranslationY = f), Target.TranslationY,
                Target.TranslationY + (Direction == FadeDirection.Up ? 50 : -50));

            return animation;
        }
    }
}
