// Stands in for Lottie.Forms' AnimationView: a plain view with the properties, event and method the splash
// screen uses. Nothing is drawn, so the animation never plays to its end here.
using System;
using Xamarin.Forms;

namespace Lottie.Forms
{
    public class AnimationView : View
    {
        public static readonly BindableProperty AnimationProperty = BindableProperty.Create(nameof(Animation), typeof(object), typeof(AnimationView));
        public static readonly BindableProperty AutoPlayProperty = BindableProperty.Create(nameof(AutoPlay), typeof(bool), typeof(AnimationView), true);
        public static readonly BindableProperty IsAnimatingProperty = BindableProperty.Create(nameof(IsAnimating), typeof(bool), typeof(AnimationView), false);

        /// <summary>The animation's file name (or stream).</summary>
        public object Animation
        {
            get => GetValue(AnimationProperty);
            set => SetValue(AnimationProperty, value);
        }

        public bool AutoPlay
        {
            get => (bool)GetValue(AutoPlayProperty);
            set => SetValue(AutoPlayProperty, value);
        }

        public bool IsAnimating
        {
            get => (bool)GetValue(IsAnimatingProperty);
            set => SetValue(IsAnimatingProperty, value);
        }

#pragma warning disable CS0067 // raised by a renderer at the animation's end; there is none here
        public event EventHandler OnFinishedAnimation;
#pragma warning restore CS0067

        public void PauseAnimation()
        {
            IsAnimating = false;
        }
    }
}
