/*
 * Shows and hides a stack layout with an opacity fade driven by the bindable FadeIn flag: true
 * fades it in, false fades it out.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brasavia.Mobile.App.Common.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FadeStackLayoutControl : StackLayout
    {
        public static readonly BindableProperty FadeInProperty =
            BindableProperty.Create(nameof(FadeIn), typeof(bool), typeof(FadeStackLayoutControl), false, BindingMode.TwoWay, propertyChanged: FadeInPropertyChanged);

        public bool FadeIn
        {
            get { return (bool)GetValue(FadeInProperty); }
            set { SetValue(FadeInProperty, value); }
        }

        /// <summary>
        /// Because this is async void, the setter returns before the fade finishes.
        /// </summary>
        private static async void FadeInPropertyChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            var fadeIn = (bool)newvalue;
            var control = bindable as StackLayout;

            if (control is null) return;

            if (fadeIn)
            {              
                // Opacity is zeroed before the layout becomes visible, so it never flashes fully
                // opaque before fading in.
                control.Opacity = 0;
                control.IsVisible = true;
                await control.FadeTo(1);
            }
            else
            {
                await control.FadeTo(0);
                // Hidden only after the fade-out completes; hiding first would skip the visible
                // animation.
                control.IsVisible = false;
            }
        }

        public FadeStackLayoutControl()
        {
            InitializeComponent();

            // init hide
            if (!FadeIn)
            {
                // FadeIn defaults to false, so a new control starts in the hidden, transparent
                // state that fading in starts from.
                IsVisible = false;
                Opacity = 0;
            }
        }
    }
}
