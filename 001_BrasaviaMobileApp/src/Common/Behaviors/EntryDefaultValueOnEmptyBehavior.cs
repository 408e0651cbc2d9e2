/*
 * Puts a default value into an Entry when the user leaves it blank. When the entry loses focus,
 * empty or whitespace-only text is replaced by the string form of DefaultValue. The behavior also
 * copies the entry's binding context onto itself, so DefaultValue can be bound to a view-model
 * property.
 */
using System;
using System.ComponentModel;
using Xamarin.Forms;

namespace Brasavia.Mobile.App.Common.Behaviors
{
    public class EntryDefaultValueOnEmptyBehavior : Behavior<Entry>
    {
        public static readonly BindableProperty DefaultValueProperty =
           BindableProperty.Create(nameof(DefaultValue), typeof(object), typeof(EntryDefaultValueOnEmptyBehavior));

        public object DefaultValue
        {
            get => GetValue(DefaultValueProperty);
            set => SetValue(DefaultValueProperty, value);
        }

        /// <summary>
        /// Set on attach and cleared on detach. The binding-context override reads it, so it must
        /// be non-null whenever that handler can run.
        /// </summary>
        public Entry AssociatedObject { get; private set; }
        protected override void OnAttachedTo(Entry entry)
        {
            base.OnAttachedTo(entry);
            AssociatedObject = entry;
            entry.BindingContextChanged += OnBindingContextChanged;
            entry.Unfocused += EntryOnUnfocused;
        }

        protected override void OnDetachingFrom(Entry entry)
        {
            base.OnDetachingFrom(entry);
            entry.BindingContextChanged -= OnBindingContextChanged;
            entry.Unfocused -= EntryOnUnfocused;
            AssociatedObject = null;
        }

        private void EntryOnUnfocused(object sender, FocusEventArgs e)
        {
            var entry = sender as Entry;

            if (entry == null)
            {
                return;
            }

            // Whitespace counts as empty, so text of "  " becomes DefaultValue. If DefaultValue is
            // null, Text is set to null.
            if (string.IsNullOrWhiteSpace(entry.Text))
            {
                entry.Text = DefaultValue?.ToString();
            }
        }

        void OnBindingContextChanged(object sender, EventArgs e)
        {
            OnBindingContextChanged();
        }

        /// <summary>
        /// Copies the entry's context so that bindings on DefaultValue resolve against the same
        /// view model as the entry itself.
        /// </summary>
        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            BindingContext = AssociatedObject.BindingContext;
        }

        private void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            var entry = sender as Entry;

            if (entry == null)
            {
                return;
            }

            if (string.IsNullOrWhiteSpace(e.NewTextValue))
            {
                entry.Text = DefaultValue?.ToString();
            }
        }
    }
}
