/*
 * Fades the target to the Opacity value over Duration, using the easing chosen through
 * EasingHelper.
 */
using System.Threading.Tasks;
using Brasavia.Mobile.App.Common.Animations.Base;
using Brasavia.Mobile.App.Common.Animations.Helpers;
using Xamarin.Forms;

namespace Brasavia.Mobile.App.Common.Animations
{
    public class FadeToAnimation : AnimationBase
    {
        public static readonly BindableProperty OpacityProperty =
            BindableProperty.Create(nameof(Opacity), typeof(double), typeof(FadeToAnimation), (double) 0);

        public double Opacity
        {
            get => (double) GetValue(OpacityProperty);
            set => SetValue(OpacityProperty, value);
        }

        protected override Task BeginAnimation()
        {
            if (Target == null)
                throw new System.NullReferenceException("Null Target property.");

            // Unlike the fade-in and fade-out animations, the returned task is FadeTo's own, so
            // awaiting it waits for the fade to end.
            return Target.FadeTo(Opacity, (uint) System.Convert.ToUInt32(Duration), EasingHelper.GetEasing(Easing));
        }
    }
}
