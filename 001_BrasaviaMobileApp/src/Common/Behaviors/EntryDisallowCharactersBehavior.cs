/*
 * Rejects Entry edits that introduce forbidden characters by restoring the previous text inside
 * TextChanged. With NumericOnly set, every character must be an ASCII digit. DisallowedCharacters
 * lists further characters to block. Like the other entry behaviors, it copies the entry's binding
 * context onto itself so both properties can be bound.
 */
using System;
using System.Linq;
using Xamarin.Forms;

namespace Brasavia.Mobile.App.Common.Behaviors
{
    public class EntryDisallowCharactersBehavior : Behavior<Entry>
    {
        public static readonly BindableProperty DisallowedCharactersProperty =
            BindableProperty.Create(nameof(DisallowedCharacters), typeof(string),
				typeof(EntryDisallowCharactersBehavior));

		public static readonly BindableProperty NumericOnlyProperty = 
            BindableProperty.Create(nameof(NumericOnly), typeof(bool), 
                typeof(EntryDisallowCharactersBehavior));

        public string DisallowedCharacters
        {
            get => (string)GetValue(DisallowedCharactersProperty);
            set => SetValue(DisallowedCharactersProperty, value);
        }

        public bool NumericOnly
        {
            get => (bool)GetValue(NumericOnlyProperty);
            set => SetValue(NumericOnlyProperty, value);
        }

		public Entry AssociatedObject { get; private set; }

		protected override void OnAttachedTo(Entry entry)
		{
			base.OnAttachedTo(entry);
			AssociatedObject = entry;
			entry.BindingContextChanged += OnBindingContextChanged;
			entry.TextChanged += OnTextChanged;
		}

		protected override void OnDetachingFrom(Entry entry)
		{
			base.OnDetachingFrom(entry);
			entry.BindingContextChanged -= OnBindingContextChanged;
			entry.TextChanged -= OnTextChanged;
			AssociatedObject = null;
		}

		/// <summary>
		/// These are the only characters NumericOnly allows, so signs, decimal separators and
		/// spaces are all rejected.
		/// </summary>
		const string NumericOnlyCharacters = "1234567890";

        void OnBindingContextChanged(object sender, EventArgs e)
        {
            OnBindingContextChanged();
        }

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

            // An empty or cleared field is always accepted, so the user can delete everything even
            // in numeric mode.
            if (string.IsNullOrEmpty(e.NewTextValue))
            {
                return;
            }

            if (NumericOnly)
            {
                // The whole new text is checked, not just the typed character, so pasted text is
                // caught too. For example, with old text "12" and new text "12a", 'a' is not a
                // digit and Text goes back to "12".
                foreach (var character in e.NewTextValue)
                {
                    if (!NumericOnlyCharacters.Contains(character.ToString()))
                    {
                        // Setting Text raises TextChanged again, so the restored old text passes
                        // through these checks a second time.
                        entry.Text = e.OldTextValue;
                        return;
                    }
                }
            }

            // A null or empty list turns this check off. When NumericOnly is also on, both checks
            // apply to the same text.
            if (!string.IsNullOrEmpty(DisallowedCharacters))
            {
                foreach (var character in e.NewTextValue)
                {
                    // Each character of DisallowedCharacters is matched on its own, ordinal and
                    // case-sensitive. A value of "-." therefore blocks both minus and dot.
                    if (DisallowedCharacters.Contains(character.ToString()))
                    {
                        entry.Text = e.OldTextValue;
                        return;
                    }
                }
			}
        }
	}
}
