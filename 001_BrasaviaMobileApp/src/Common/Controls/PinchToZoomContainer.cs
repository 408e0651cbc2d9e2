/*
 * Wraps a single view so the user can zoom it, by double tap everywhere and by pinch only off
 * Android, with Scale kept between 1 and 4 once a gesture ends. A PropertyChanged handler on Scale
 * is the one place that flips the zoomed flag, raises ZoomChanged and adds or removes the optional
 * pan recognizer, so panning works only while zoomed. On Android a pan moves the content with
 * TranslationX/Y; on other platforms it moves AnchorX/Y, the point the scaled content grows from.
 */
using System;
using System.ComponentModel;
using Brasavia.Mobile.App.Common.Extensions;
using Xamarin.Forms;

namespace Brasavia.Mobile.App.Common.Controls
{
    public class PinchToZoomContainer : ContentView
    {
        const double MinScale = 1;
        const double MaxScale = 4;
        const uint AnimationDuration = 200;
        double _startX;
        double _startY;
        /// <summary>
        /// Holds the last reported state, so ZoomChanged fires once per change between unzoomed and
        /// zoomed, not for every Scale value during a pinch or animation.
        /// </summary>
        bool _isZoomedState;
        readonly Easing _animationEasing = Easing.SinOut;
        /// <summary>
        /// Set only when the container is pannable and stays null otherwise, which is why each use
        /// checks it.
        /// </summary>
        PanGestureRecognizer _panGesture;

        public event EventHandler<ZoomEventArgs> ZoomChanged;

        public PinchToZoomContainer() : this(false)
        {

        }

        public PinchToZoomContainer(bool isPannable)
        {
            this.PropertyChanged += OnPropertyChanged;
            var tapGesture = new TapGestureRecognizer() { NumberOfTapsRequired = 2 };
            tapGesture.Tapped += OnTapped;
            this.GestureRecognizers.Add(tapGesture);

            if (Device.RuntimePlatform != Device.Android)
            {
                var pinchGesture = new PinchGestureRecognizer();
                pinchGesture.PinchUpdated += OnPinchUpdated;
                this.GestureRecognizers.Add(pinchGesture);
            }

            if (isPannable)
            {
                // It is not attached here; OnPropertyChanged attaches it when Scale first rises
                // above 1 and detaches it when Scale is exactly 1 again.
                _panGesture = new PanGestureRecognizer();
                _panGesture.PanUpdated += OnPanUpdated;
            }
        }

        void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(Scale))
            {
                if (Scale > MinScale)
                {
                    if (_isZoomedState)
                        return;

                    _isZoomedState = true;

                    if (_panGesture != null && !GestureRecognizers.Contains(_panGesture))
                        this.GestureRecognizers.Add(_panGesture);

                    ZoomChanged?.Invoke(sender, new ZoomEventArgs { IsZoomed = true });
                }
                else if (Scale == MinScale)
                {
                    // Only a Scale of exactly 1 counts as unzoomed; a value below 1 during a pinch
                    // matches neither branch and changes nothing until the snap-back animation
                    // lands on 1.
                    if (!_isZoomedState)
                        return;

                    _isZoomedState = false;

                    if (_panGesture != null && GestureRecognizers.Contains(_panGesture))
                        this.GestureRecognizers.Remove(_panGesture);

                    ZoomChanged?.Invoke(sender, new ZoomEventArgs { IsZoomed = false });
                }
            }
        }


        void OnPinchUpdated(object sender, PinchGestureUpdatedEventArgs e)
        {
            switch (e.Status)
            {
                case GestureStatus.Started:
                    AnchorX = e.ScaleOrigin.X;
                    AnchorY = e.ScaleOrigin.Y;
                    break;
                case GestureStatus.Running:
                    // Adds the pinch delta instead of multiplying, e.g. Scale 2 with e.Scale 1.1
                    // gives 2.1; nothing clamps it here, so it can leave the 1 to 4 range until
                    // Completed.
                    double currentScale = Scale + (e.Scale - 1);
                    Scale = currentScale;
                    break;

                case GestureStatus.Completed:
                    if (Scale > MaxScale)
                        this.ScaleTo(MaxScale, AnimationDuration, _animationEasing);
                    else if (Scale < MinScale)
                        this.ScaleTo(MinScale, AnimationDuration, _animationEasing);
                    break;
            }
        }

        void OnTapped(object sender, EventArgs e)
        {
            if (Device.RuntimePlatform == Device.Android)
            {
                // Steps 1 to 2 to 4 and back to 1 by exact match; any other Scale, such as 3 after
                // a pan, makes a tap do nothing.
                if (Scale == 1)
                {
                    this.ScaleTo(MaxScale / 2, AnimationDuration, _animationEasing);
                }
                else if (Scale == 2)
                {
                    this.ScaleTo(MaxScale, AnimationDuration, _animationEasing);
                }
                else if (Scale == MaxScale)
                {
                    this.ScaleTo(MinScale, AnimationDuration, _animationEasing);
                    this.TranslateTo(0, 0, AnimationDuration, _animationEasing);
                }
            }
            else
            {
                if (Scale > MinScale)
                {
                    this.ScaleTo(MinScale, AnimationDuration, _animationEasing);
                    this.TranslateTo(0, 0, AnimationDuration, _animationEasing);
                }
                else
                {
                    // Centers the anchor so zooming in grows the content from its middle.
                    AnchorX = AnchorY = 0.5;
                    this.ScaleTo(MaxScale, AnimationDuration, _animationEasing);
                }
            }
        }

        void OnPanUpdated(object sender, PanUpdatedEventArgs e)
        {
            if (Scale <= MinScale)
                return;

            if (Device.RuntimePlatform == Device.Android)
            {
                if (e.StatusType == GestureStatus.Running)
                {
                    TranslationX += e.TotalX;
                    TranslationY += e.TotalY;
                }
                return;
            }

            switch (e.StatusType)
            {
                case GestureStatus.Started:
                    // Stores the anchor as a pixel distance from the right or bottom edge, the
                    // base that each Running update adds the drag to.
                    _startX = (1 - AnchorX) * Width;
                    _startY = (1 - AnchorY) * Height;
                    break;

                case GestureStatus.Running:
                    // Example: Width 400 and AnchorX 0.5 give _startX 200; a drag of 40 at Scale 4
                    // (factor 1.5) gives 1 - (200 + 60) / 400 = 0.35, so dragging right lowers
                    // AnchorX, clamped to 0..1.
                    AnchorX = (1 - (_startX + (e.TotalX * GetPanFactor(Scale))) / Width).Clamp(0, 1);
                    AnchorY = (1 - (_startY + (e.TotalY * GetPanFactor(Scale))) / Height).Clamp(0, 1);
                    break;
            }
        }

        /// <summary>
        /// Scales the finger movement by zoom level: 2.5 for a Scale above 1 up to 2, 2.0 up to 3,
        /// 1.5 up to 4, and 1 for any other value.
        /// </summary>
        double GetPanFactor(double scale)
        {
            if (scale > 1 && scale <= 2)
            {
                return 2.5;
            }
            else if (scale > 2 && scale <= 3)
            {
                return 2.0;
            }
            else if (scale > 3 && scale <= 4)
            {
                return 1.5;
            }

            return 1;
        }
    }
}
