/*
 * Holds the settings that XAML-declared animations share as bindable properties: the element to
 * animate, a duration kept as text in milliseconds, and an easing choice. The running is left to
 * subclasses. Begin is the public entry and returns the subclass's BeginAnimation task, so callers
 * can await the end of the animation.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Brasavia.Mobile.App.Common.Animations.Base
{
    /// <summary>
    /// Animation settable from XAML: Target, Duration (milliseconds) and Easing; Begin runs it.
    /// </summary>
    public abstract class AnimationBase : BindableObject
    {
        public static readonly BindableProperty TargetProperty =
            BindableProperty.Create(nameof(Target), typeof(VisualElement), typeof(AnimationBase));

        /// <summary>
        /// Duration is a string that defaults to "1000", one second. It only becomes a number when
        /// a subclass runs, so text that is not a number fails at Begin rather than when it is set.
        /// </summary>
        public static readonly BindableProperty DurationProperty =
            BindableProperty.Create(nameof(Duration), typeof(string), typeof(AnimationBase), "1000");

        public static readonly BindableProperty EasingProperty =
            BindableProperty.Create(nameof(Easing), typeof(EasingType), typeof(AnimationBase), EasingType.Linear);

        public VisualElement Target
        {
            get => (VisualElement)GetValue(TargetProperty);
            set => SetValue(TargetProperty, value);
        }

        public string Duration
        {
            get => (string)GetValue(DurationProperty);
            set => SetValue(DurationProperty, value);
        }

        public EasingType Easing
        {
            get => (EasingType)GetValue(EasingProperty);
            set => SetValue(EasingProperty, value);
        }

        protected abstract Task BeginAnimation();

        public Task Begin() => BeginAnimation();
    }
}
