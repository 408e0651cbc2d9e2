/*
 * A Xamarin.Forms view that switches between a collapsed section and an expanded section with fade
 * animations. A tap flips the Expanded bindable property. Its coerce callback, rather than a
 * property-changed callback, queues the transition on the UI thread through
 * ViewModelLocator.Dispatcher, then runs the matching after-expand or after-collapse command.
 * ExpandedContent is copied into the ExpandedView element by its own coerce callback. ShowText and
 * HideText are plain bindable strings with no logic in this class.
 */
using System;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brasavia.Mobile.App.Common.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ShowMoreControl : ContentView
    {
        public ShowMoreControl()
        {
            // This must run before any property is set, because the coerce callbacks use
            // CollapsedSection, ExpanededSection and ExpandedView, which this call creates.
            InitializeComponent();
        }

        /// <summary>
        /// There is no default value, so the command stays null until it is bound, and the
        /// animation code skips it.
        /// </summary>
        public static readonly BindableProperty AfterCollapseCommandProperty =
            BindableProperty.Create(
                propertyName: nameof(AfterCollapseCommand),
                returnType: typeof(ICommand),
                declaringType: typeof(ShowMoreControl));

        public ICommand AfterCollapseCommand
        {
            get { return (ICommand)GetValue(AfterCollapseCommandProperty); }
            set { SetValue(AfterCollapseCommandProperty, value); }
        }

        public static readonly BindableProperty AfterExpandCommandProperty =
            BindableProperty.Create(
                propertyName: nameof(AfterExpandCommand),
                returnType: typeof(ICommand),
                declaringType: typeof(ShowMoreControl));

        public ICommand AfterExpandCommand
        {
            get { return (ICommand)GetValue(AfterExpandCommandProperty); }
            set { SetValue(AfterExpandCommandProperty, value); }
        }

        public static readonly BindableProperty ExpandedContentProperty =
            BindableProperty.Create(
                propertyName: nameof(ExpandedContent),
                returnType: typeof(ContentView),
                declaringType: typeof(ShowMoreControl),
                coerceValue: ExpandedContentCoerceValue);

        public ContentView ExpandedContent
        {
            get { return (ContentView)GetValue(ExpandedContentProperty); }
            set { SetValue(ExpandedContentProperty, value); }
        }

        /// <summary>
        /// Content is placed into ExpandedView as a side effect of coercion. A null or
        /// non-ContentView value leaves the previous content in place. The value itself is always
        /// returned unchanged.
        /// </summary>
        private static object ExpandedContentCoerceValue(BindableObject bindableObject, object value)
        {
            if (bindableObject is ShowMoreControl control && value is ContentView view)
                control.ExpandedView.Content = view;
            return value;
        }

        public static readonly BindableProperty ShowTextProperty =
            BindableProperty.Create(
                propertyName: nameof(ShowText),
                returnType: typeof(string),
                declaringType: typeof(ShowMoreControl)
            );

        public string ShowText
        {
            get { return (string)GetValue(ShowTextProperty); }
            set { SetValue(ShowTextProperty, value); }
        }

        public static readonly BindableProperty HideTextProperty =
            BindableProperty.Create(
                propertyName: nameof(HideText),
                returnType: typeof(string),
                declaringType: typeof(ShowMoreControl)
            );

        public string HideText
        {
            get { return (string)GetValue(HideTextProperty); }
            set { SetValue(HideTextProperty, value); }
        }

        /// <summary>
        /// The default of false stands for the collapsed state.
        /// </summary>
        public static readonly BindableProperty ExpandedProperty =
            BindableProperty.Create(
                propertyName: nameof(Expanded),
                returnType: typeof(bool),
                declaringType: typeof(ShowMoreControl),
                defaultValue: false,
                coerceValue: ExpandedCoerceValue);

        public bool Expanded
        {
            get { return (bool)GetValue(ExpandedProperty); }
            set { SetValue(ExpandedProperty, value); }
        }

        /// <summary>
        /// The animation is only queued here, so this method returns the value unchanged before the
        /// fade has finished. The new Expanded value is already stored while the sections are still
        /// animating.
        /// </summary>
        private static object ExpandedCoerceValue(BindableObject bindableObject, object value)
        {
            if (bindableObject is ShowMoreControl control && value is bool expand)
                ViewModelLocator.Dispatcher.RunOnUiThread(async () =>
                {
                    if (expand)
                    {
                        // The visible section fades out over 250 ms before it is hidden. This
                        // makes a full transition take about 500 ms.
                        await control.CollapsedSection.FadeTo(0, 250);
                        control.CollapsedSection.IsVisible = false;
                        // Opacity is set to 0 before the section is made visible, so it does not
                        // flash at full opacity before the fade-in.
                        control.ExpanededSection.Opacity = 0;
                        control.ExpanededSection.IsVisible = true;
                        await control.ExpanededSection.FadeTo(1, 250);
                        // This runs only after the fade-in completes, with a null parameter.
                        control.AfterExpandCommand?.Execute(null);
                    }
                    else
                    {
                        // This mirrors the expand branch in reverse, ending with
                        // AfterCollapseCommand.
                        await control.ExpanededSection.FadeTo(0, 250);
                        control.ExpanededSection.IsVisible = false;
                        control.CollapsedSection.Opacity = 0;
                        control.CollapsedSection.IsVisible = true;
                        await control.CollapsedSection.FadeTo(1, 250);
                        control.AfterCollapseCommand?.Execute(null);
                    }
                });
            return value;
        }

        /// <summary>
        /// The tap only flips Expanded. All of the visual work happens in ExpandedCoerceValue.
        /// </summary>
        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            Expanded = !Expanded;
        }
    }
}
