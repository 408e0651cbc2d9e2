/*
 * Animates an element's translation to a fixed X/Y offset, using the duration and easing inherited
 * from AnimationBase.
 */
using System.Threading.Tasks;
using Brasavia.Mobile.App.Common.Animations.Base;
using Brasavia.Mobile.App.Common.Animations.Helpers;
using Xamarin.Forms;

namespace Brasavia.Mobile.App.Common.Animations
{
    /// <summary>
    /// Moves the target to TranslateX/TranslateY.
    /// </summary>
    public class TranslateToAnimation : AnimationBase
    {
        /// <summary>
        /// Both offsets default to 0, so an animation that sets neither moves the target back to
        /// its untranslated position.
        /// </summary>
        public static readonly BindableProperty TranslateXProperty =
            BindableProperty.Create(nameof(TranslateX), typeof(double), typeof(TranslateToAnimation), 0d);

        public static readonly BindableProperty TranslateYProperty =
            BindableProperty.Create(nameof(TranslateY), typeof(double), typeof(TranslateToAnimation), 0d);

        public double TranslateX
        {
            get => (double)GetValue(TranslateXProperty);
            set => SetValue(TranslateXProperty, value);
        }

        public double TranslateY
        {
            get => (double)GetValue(TranslateYProperty);
            set => SetValue(TranslateYProperty, value);
        }

        protected override Task BeginAnimation()
        {
            // The check runs when Begin is called, not when the animation is declared, so a
            // missing Target surfaces only at run time.
            if (Target == null)
                throw new System.NullReferenceException("Null Target property.");

            // The duration text is parsed as unsigned milliseconds, so "250" gives 250. Negative
            // or non-numeric text throws here, before anything moves. The task returned is the one
            // from TranslateTo.
            return Target.TranslateTo(TranslateX, TranslateY, System.Convert.ToUInt32(Duration), EasingHelper.GetEasing(Easing));
        }
    }
}
