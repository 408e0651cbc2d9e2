/*
 * Lets a view model drive a MediaElement: the bindable PlaybackRequestSource is subscribed to, and
 * its play, pause and stop events are forwarded to the attached element. The behavior copies the
 * element's BindingContext onto itself whenever that changes, so a binding on
 * PlaybackRequestSource resolves against the same context as the element. OnBindingContextChanged
 * reads AssociatedObject, so it relies on the behavior having been attached first.
 */
using System;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Forms;

namespace Brasavia.Mobile.App.Common.Controls.Video
{
    public class MediaElementPlaybackBehavior : Behavior<MediaElement>
    {
        public static readonly BindableProperty PlaybackRequestSourceProperty =
            BindableProperty.Create(nameof(PlaybackRequestSource),
                typeof(IMediaElementPlaybackRequestSource),
                typeof(MediaElementPlaybackBehavior),
                propertyChanged: OnPlaybackRequestSourcePropertyChanged);

        /// <summary>
        /// Moving the handlers from the old source to the new one keeps a single subscription to
        /// whichever source is current; without the unsubscribe, a replaced view model would still
        /// drive this element, and its event lists would keep holding this behavior.
        /// </summary>
        private static void OnPlaybackRequestSourcePropertyChanged(BindableObject bindable, object oldValue,
            object newValue)
        {
            var behavior = (MediaElementPlaybackBehavior) bindable;

            // The pattern match skips null, so clearing the property only unsubscribes, and
            // setting it from null only subscribes.
            if (oldValue is IMediaElementPlaybackRequestSource oldPlaybackRequestSource)
            {
                oldPlaybackRequestSource.PlayRequested -= behavior.OnPlayRequested;
                oldPlaybackRequestSource.PauseRequested -= behavior.OnPauseRequested;
                oldPlaybackRequestSource.StopRequested -= behavior.OnStopRequested;
            }

            if (newValue is IMediaElementPlaybackRequestSource newPlaybackRequestSource)
            {
                newPlaybackRequestSource.PlayRequested += behavior.OnPlayRequested;
                newPlaybackRequestSource.PauseRequested += behavior.OnPauseRequested;
                newPlaybackRequestSource.StopRequested += behavior.OnStopRequested;
            }
        }

        public IMediaElementPlaybackRequestSource PlaybackRequestSource
        {
            get => (IMediaElementPlaybackRequestSource) GetValue(PlaybackRequestSourceProperty);
            set => SetValue(PlaybackRequestSourceProperty, value);
        }

        /// <summary>
        /// Set only between OnAttachedTo and OnDetachingFrom; the forwarding handlers use ?. so
        /// requests arriving while detached are ignored.
        /// </summary>
        public MediaElement AssociatedObject { get; private set; }

        protected override void OnAttachedTo(MediaElement bindable)
        {
            base.OnAttachedTo(bindable);
            AssociatedObject = bindable;
            // The element's context changes are relayed here so the behavior's own BindingContext
            // follows the element's.
            bindable.BindingContextChanged += OnMediaElementBindingContextChanged;
        }

        protected override void OnDetachingFrom(MediaElement bindable)
        {
            base.OnDetachingFrom(bindable);
            AssociatedObject = null;
            // Unsubscribing removes the element's reference to this behavior's handler once it is
            // detached.
            bindable.BindingContextChanged -= OnMediaElementBindingContextChanged;
        }

        private void OnMediaElementBindingContextChanged(object sender, EventArgs e)
        {
            OnBindingContextChanged();
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            // Copying the element's context lets a PlaybackRequestSource binding written on the
            // behavior find the same view model as the MediaElement.
            BindingContext = AssociatedObject.BindingContext;
        }

        private void OnPlayRequested(object sender, EventArgs e)
        {
            AssociatedObject?.Play();
        }

        private void OnPauseRequested(object sender, EventArgs e)
        {
            AssociatedObject?.Pause();
        }

        private void OnStopRequested(object sender, EventArgs e)
        {
            AssociatedObject?.Stop();
        }
    }
}
