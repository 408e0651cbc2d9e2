/*
 * Shows or hides an activity indicator after IsLoading changes, waiting Delay milliseconds first.
 * Each change to IsLoading goes through OnLoadingChanged to AnimateView. AnimateView cancels any
 * wait still pending from an earlier change, so only the latest change takes effect. For example,
 * with Delay 300, setting IsLoading true and then false 100 ms later cancels the show wait. The
 * indicator never starts, and the hide runs 300 ms after the second change.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Brasavia.Mobile.App.Common.Extensions;
using Xamarin.Forms;

namespace Brasavia.Mobile.App.Common.Controls
{
    public partial class ActivityIndicatorControl : ContentView
    {
        public static readonly BindableProperty IsLoadingProperty = BindableProperty.Create(
            nameof(IsLoading),
            typeof(bool),
            typeof(ActivityIndicatorControl),
            default(bool),
            propertyChanged: OnLoadingChanged);

        /// <summary>
        /// Wait in milliseconds before a show or hide is applied; the default 0 applies it without
        /// waiting.
        /// </summary>
        public static readonly BindableProperty DelayProperty = BindableProperty.Create(
            nameof(Delay),
            typeof(int),
            typeof(ActivityIndicatorControl),
            default(int));

        public int Delay
        {
            get => (int)GetValue(DelayProperty);
            set => SetValue(DelayProperty, value);
        }

        public bool IsLoading
        {
            get => (bool)GetValue(IsLoadingProperty);
            set => SetValue(IsLoadingProperty, value);
        }

        public ActivityIndicatorControl()
        {
            InitializeComponent();
        }

        static void OnLoadingChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var x = bindable as ActivityIndicatorControl;
            if (x == null)
                return;

            x.AnimateView((bool)newValue);
        }

        /// <summary>
        /// Token source for the pending wait of the latest AnimateView call; every call cancels the
        /// old one and replaces it.
        /// </summary>
        private CancellationTokenSource cts;

        private async void AnimateView(bool show)
        {
            if (show)
            {
                // Cancelling here makes the earlier call's Task.Delay throw, so that call ends in
                // its catch without touching the indicator.
                if (cts != null && cts.IsCancellationRequested == false)
                {
                    cts.Cancel();
                }
                cts = new CancellationTokenSource();
                try
                {
                    await Task.Delay(Delay, cts?.Token ?? CancellationToken.None);
                }
                catch
                {
                    return;
                }

                ActivityIndicator.IsRunning = true;
                ExtensionMethods.FadeToAsync(this, 1, 0);
            }
            else
            {
                if (cts != null && cts.IsCancellationRequested == false)
                {
                    cts.Cancel();
                }
                cts = new CancellationTokenSource();
                try
                {
                    await Task.Delay(Delay, cts?.Token ?? CancellationToken.None);
                    ActivityIndicator.IsRunning = false;
                    ExtensionMethods.FadeToAsync(this, 0, 0);
                }
                catch
                {
                    // ignored
                }
            }
        }
    }
}
