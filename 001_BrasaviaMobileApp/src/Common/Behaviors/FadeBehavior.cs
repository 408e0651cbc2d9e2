/*
 * Animates a view's appearance from the bindable FadeIn flag. True makes the view visible and
 * fades its opacity to 1; false fades it to 0 and then hides it. On attach, a view whose FadeIn is
 * false starts hidden and transparent. The binding context is copied from the view so FadeIn can
 * be bound.
 */
using System;
using Xamarin.Forms;

namespace Brasavia.Mobile.App.Common.Behaviors
    
{
    public class FadeBehavior : Behavior<View>
    {
        public static readonly BindableProperty FadeInProperty =
            BindableProperty.Create(nameof(FadeIn), typeof(bool), 
				typeof(FadeBehavior), defaultValue: false, propertyChanged: FadeInPropertyChanged);

		/// <summary>
		/// This is async void because a property-changed callback cannot be awaited. The animation
		/// keeps running after the callback returns.
		/// </summary>
		private static async void FadeInPropertyChanged(BindableObject bindable, object oldvalue, object newvalue)
		{
			var view = (bindable as FadeBehavior)?.AssociatedObject;

			if (view == null)
			{
				return;
			}

			if (((bool)newvalue))
			{
				// Opacity is reset first so the view appears fully transparent and fades in,
				// rather than showing at its previous opacity.
				view.Opacity = 0;
				view.IsVisible = true;
				await view.FadeTo(1);
			}
			else
			{
				await view.FadeTo(0);
				// If FadeIn turned true again during the fade-out, the view stays visible so the
				// newer fade-in is not undone.
				if (((FadeBehavior)bindable).FadeIn)
				{
					return;
				}
				view.IsVisible = false;
			}
		}

		public bool FadeIn
        {
            get => (bool)GetValue(FadeInProperty);
            set => SetValue(FadeInProperty, value);
        }

        public View AssociatedObject { get; private set; }

        protected override void OnAttachedTo(View view)
        {
            base.OnAttachedTo(view);
            AssociatedObject = view;
            view.BindingContextChanged += OnBindingContextChanged;

            // A change made before attach returned early in the callback because no view was set
            // yet, so the initial state is applied here. A view starting with FadeIn true is left
            // as it is.
            if (!FadeIn)
            {
                view.IsVisible = false;
                view.Opacity = 0;
            }
        }

        protected override void OnDetachingFrom(View view)
        {
            base.OnDetachingFrom(view);
            view.BindingContextChanged -= OnBindingContextChanged;
            AssociatedObject = null;
        }

        void OnBindingContextChanged(object sender, EventArgs e)
        {
            OnBindingContextChanged();
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            BindingContext = AssociatedObject.BindingContext;
        }
    }
}
