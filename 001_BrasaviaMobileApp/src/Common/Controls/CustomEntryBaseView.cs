/*
 * Builds the text entry for form fields on top of CustomInputBaseView. The view exposes the
 * entry's settings as bindable properties: value, keyboard, placeholder, return key and command,
 * spell check, text prediction and a next view. The Input getter creates a CustomEntry bound to
 * each of them, with this view as the binding source. Value is the only two-way link, so typed
 * text flows back to whatever Value is bound to; the other settings flow only from the view to the
 * entry.
 */
using System.Windows.Input;
using Xamarin.Forms;

namespace Brasavia.Mobile.App.Common.Controls
{
    /// <summary>
    /// Form field whose input is a CustomEntry bound to Value (two-way) and to the entry settings
    /// below. Reading Input builds a new entry and stores it in input.
    /// </summary>
    public abstract class CustomEntryBaseView : CustomInputBaseView
    {
        /// <summary>
        /// The binding defaults to TwoWay, so a Value bound in XAML without an explicit mode is
        /// still updated by typing.
        /// </summary>
        public static readonly BindableProperty ValueProperty =
            BindableProperty.Create(nameof(Value), typeof(string), typeof(CustomEntryBaseView), null, BindingMode.TwoWay);

        public static readonly BindableProperty KeyboardTypeProperty =
            BindableProperty.Create(nameof(KeyboardType), typeof(Keyboard), typeof(CustomEntryBaseView), Keyboard.Default);

        public static readonly BindableProperty PlaceholderProperty =
            BindableProperty.Create(nameof(Placeholder), typeof(string), typeof(CustomEntryBaseView));

        public static readonly BindableProperty ReturnTypeProperty =
            BindableProperty.Create(nameof(ReturnType), typeof(ReturnType), typeof(CustomEntryBaseView), ReturnType.Default);

        public static readonly BindableProperty ReturnCommandProperty =
            BindableProperty.Create(nameof(ReturnCommand), typeof(ICommand), typeof(CustomEntryBaseView));

        /// <summary>
        /// Spell check and text prediction are on unless a field turns them off, for example a
        /// field for codes or e-mail addresses.
        /// </summary>
        public static readonly BindableProperty IsSpellCheckEnabledProperty =
            BindableProperty.Create(nameof(IsSpellCheckEnabled), typeof(bool), typeof(CustomEntryBaseView), true);

        public static readonly BindableProperty IsTextPredictionEnabledProperty =
            BindableProperty.Create(nameof(IsTextPredictionEnabled), typeof(bool), typeof(CustomEntryBaseView), true);

        /// <summary>
        /// Only handed on to the CustomEntry's own NextView property; this class does nothing else
        /// with it.
        /// </summary>
        public static readonly BindableProperty NextViewProperty =
            BindableProperty.Create(nameof(NextView), typeof(View), typeof(CustomEntryBaseView));

        /// <summary>
        /// Holds the entry most recently created by Input, so subclasses can reach the entry after
        /// Build has placed it.
        /// </summary>
        protected CustomEntry input;

        public string Value { get => (string)GetValue(ValueProperty); set => SetValue(ValueProperty, value); }

        public Keyboard KeyboardType { get => (Keyboard)GetValue(KeyboardTypeProperty); set => SetValue(KeyboardTypeProperty, value); }

        public string Placeholder { get => (string)GetValue(PlaceholderProperty); set => SetValue(PlaceholderProperty, value); }

        public ReturnType ReturnType { get => (ReturnType)GetValue(ReturnTypeProperty); set => SetValue(ReturnTypeProperty, value); }

        public ICommand ReturnCommand { get => (ICommand)GetValue(ReturnCommandProperty); set => SetValue(ReturnCommandProperty, value); }

        public bool IsSpellCheckEnabled { get => (bool)GetValue(IsSpellCheckEnabledProperty); set => SetValue(IsSpellCheckEnabledProperty, value); }

        public bool IsTextPredictionEnabled { get => (bool)GetValue(IsTextPredictionEnabledProperty); set => SetValue(IsTextPredictionEnabledProperty, value); }

        public View NextView { get => (View)GetValue(NextViewProperty); set => SetValue(NextViewProperty, value); }

        /// <summary>
        /// Every read builds a new entry and replaces the one held in input, so Build should read
        /// Input once. An entry read earlier stays bound but is no longer the one input refers to.
        /// </summary>
        protected virtual CustomEntry Input
        {
            get
            {
                // A transparent background lets the field's own background show behind the entry.
                input = new CustomEntry { BackgroundColor = Color.Transparent };
                // This is the only two-way binding. Typing updates Value, and setting Value
                // replaces the text.
                input.SetBinding(Entry.TextProperty, new Binding(nameof(Value), BindingMode.TwoWay, source: this));
                input.SetBinding(Entry.PlaceholderProperty, new Binding(nameof(Placeholder), source: this));
                input.SetBinding(InputView.KeyboardProperty, new Binding(nameof(KeyboardType), source: this));
                input.SetBinding(Entry.ReturnTypeProperty, new Binding(nameof(ReturnType), source: this));
                input.SetBinding(Entry.ReturnCommandProperty, new Binding(nameof(ReturnCommand), source: this));
                input.SetBinding(InputView.IsSpellCheckEnabledProperty, new Binding(nameof(IsSpellCheckEnabled), source: this));
                input.SetBinding(Entry.IsTextPredictionEnabledProperty, new Binding(nameof(IsTextPredictionEnabled), source: this));
                // The bindings from here up all use this view as the source, so they work whatever
                // BindingContext the entry gets.
                input.SetBinding(CustomEntry.NextViewProperty, new Binding(nameof(NextView), source: this));
                return input;
            }
        }
    }
}
