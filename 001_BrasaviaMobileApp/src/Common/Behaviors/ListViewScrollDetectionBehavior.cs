/*
 * Attached to a ListView, this behavior reports through IsScrolled whether the list's vertical
 * offset is above zero, so a bound property follows the scrolling.
 */
using Xamarin.Forms;

namespace Brasavia.Mobile.App.Common.Behaviors
{
    /// <summary>
    /// Tracks whether the list is scrolled away from its top (IsScrolled).
    /// </summary>
    public class ListViewScrollDetectionBehavior : BehaviorBase<ListView>
    {
        /// <summary>
        /// OneWayToSource sends the value only from the behavior to the bound property; setting the
        /// bound property never changes IsScrolled.
        /// </summary>
        public static readonly BindableProperty IsScrolledProperty =
            BindableProperty.Create(nameof(IsScrolled), typeof(bool), typeof(ListViewScrollDetectionBehavior), false, BindingMode.OneWayToSource);

        public bool IsScrolled
        {
            get => (bool)GetValue(IsScrolledProperty);
            set => SetValue(IsScrolledProperty, value);
        }

        protected override void OnAttachedTo(ListView bindable)
        {
            base.OnAttachedTo(bindable);
            bindable.Scrolled += OnScrolled;
        }

        protected override void OnDetachingFrom(ListView bindable)
        {
            // The handler is removed on detach so the list no longer drives this behavior once
            // they are parted.
            bindable.Scrolled -= OnScrolled;
            base.OnDetachingFrom(bindable);
        }

        /// <summary>
        /// A ScrollY of 0 gives false and any positive offset gives true; the value is set again on
        /// every Scrolled event.
        /// </summary>
        private void OnScrolled(object sender, ScrolledEventArgs e) => IsScrolled = e.ScrollY > 0;
    }
}
