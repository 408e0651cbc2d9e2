/*
 * Extends ListView with four bindable inset values, a nullable header position and a scroll
 * request that is raised as an event instead of being carried out. ScrollTo packs its arguments
 * into ScrollToEventArgs and invokes ScrolledTo; the list does not move by itself, so whatever
 * subscribes must perform the scroll. The bindable properties only store values through GetValue
 * and SetValue, with insets defaulting to 0 and the header position to null.
 */
using System;
using Xamarin.Forms;

namespace Brasavia.Mobile.App.Common.Controls
{
    public class CustomListView : ListView
    {
        /// <summary>
        /// Raised only by ScrollTo; if nothing has subscribed, a scroll request is simply dropped.
        /// </summary>
        public event EventHandler<ScrollToEventArgs> ScrolledTo;

        /// <summary>
        /// A parameterless constructor lets XAML create the control.
        /// </summary>
        public CustomListView()
        {
        }

        /// <summary>
        /// Passes the caching strategy to ListView, which only accepts it when the list is
        /// constructed.
        /// </summary>
        public CustomListView(ListViewCachingStrategy strategy)
            : base(strategy)
        {
        }


        /// <summary>
        /// Bindable property
        /// </summary>
        public static readonly BindableProperty TopInsetProperty = BindableProperty.Create(
            nameof(TopInset),
            typeof(double), 
            typeof(CustomListView),
            0d);

        public double TopInset
        {
            get { return (double)GetValue(TopInsetProperty); }
            set { SetValue(TopInsetProperty, value); }
        }


        /// <summary>
        /// Bindable property
        /// </summary>
        public static readonly BindableProperty BottomInsetProperty = BindableProperty.Create(
            nameof(BottomInset),
            typeof(double),
            typeof(CustomListView),
            0d);

        public double BottomInset
        {
            get { return (double)GetValue(BottomInsetProperty); }
            set { SetValue(BottomInsetProperty, value); }
        }


        /// <summary>
        /// Bindable property
        /// </summary>
        public static readonly BindableProperty LeftInsetProperty = BindableProperty.Create(
            nameof(LeftInset),
            typeof(double),
            typeof(CustomListView),
            0d);

        public double LeftInset
        {
            get { return (double)GetValue(LeftInsetProperty); }
            set { SetValue(LeftInsetProperty, value); }
        }


        /// <summary>
        /// Bindable property
        /// </summary>
        public static readonly BindableProperty RightInsetProperty = BindableProperty.Create(
            nameof(RightInset),
            typeof(double),
            typeof(CustomListView),
            0d);

        public double RightInset
        {
            get { return (double)GetValue(RightInsetProperty); }
            set { SetValue(RightInsetProperty, value); }
        }


        /// <summary>
        /// Bindable property
        /// </summary>
        public static readonly BindableProperty HeaderPositionZProperty = BindableProperty.Create(
            nameof(HeaderPositionZ),
            typeof(double?),
            typeof(CustomListView),
            null);

        /// <summary>
        /// Null is the default and stands for no value set; the cast to double? keeps that null
        /// instead of failing.
        /// </summary>
        public double? HeaderPositionZ 
        {
            get { return (double?)GetValue(HeaderPositionZProperty); }
            set { SetValue(HeaderPositionZProperty, value); }
        }

        public void ScrollTo(double x, double y, bool animated)
        {
            // The null-conditional call makes a ScrollTo before any handler is attached do
            // nothing, with no error.
            ScrolledTo?.Invoke(
                this,
                new ScrollToEventArgs
                {
                    X = x,
                    Y = y,
                    Animated = animated
                });
        }
    }

    /// <summary>
    /// Carries the target offsets and the animation flag from ScrollTo to ScrolledTo handlers.
    /// </summary>
    public class ScrollToEventArgs : EventArgs
    {
        public double X { get; set; }
        public double Y { get; set; }
        public bool Animated { get; set; }
    }
}
