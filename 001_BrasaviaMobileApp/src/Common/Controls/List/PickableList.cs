/*
 * Adds nine bindable properties to CustomListView that set how the row actions look: three groups
 * of text, icon and colour, one each for edit, state on and state off. All nine are registered
 * through one private Create helper. Which actions a row has is not decided here; it comes from
 * the view model cast from BindingContext, so these properties only give the look.
 */
using Xamarin.Forms;

namespace Brasavia.Mobile.App.Common.Controls.List
{
    /// <summary>
    /// List whose rows offer edit and on/off state actions (texts, icons and colours below); which
    /// actions a row has is asked from the BindingContext, an IPickableListViewModel.
    /// </summary>
    public class PickableList : CustomListView
    {
        /// <summary>
        /// Registered through the local Create helper, so the owner is PickableList and the binding
        /// mode is the default one.
        /// </summary>
        public static readonly BindableProperty EditActionTextProperty = Create(nameof(EditActionText), typeof(string));
        public static readonly BindableProperty EditActionIconProperty = Create(nameof(EditActionIcon), typeof(string));
        public static readonly BindableProperty EditActionColorProperty = Create(nameof(EditActionColor), typeof(Color));
        public static readonly BindableProperty StateOnActionTextProperty = Create(nameof(StateOnActionText), typeof(string));
        public static readonly BindableProperty StateOnActionIconProperty = Create(nameof(StateOnActionIcon), typeof(string));
        public static readonly BindableProperty StateOnActionColorProperty = Create(nameof(StateOnActionColor), typeof(Color));
        public static readonly BindableProperty StateOffActionTextProperty = Create(nameof(StateOffActionText), typeof(string));
        public static readonly BindableProperty StateOffActionIconProperty = Create(nameof(StateOffActionIcon), typeof(string));
        public static readonly BindableProperty StateOffActionColorProperty = Create(nameof(StateOffActionColor), typeof(Color));

        /// <summary>
        /// Picks the start value by type: Color properties begin as Color.Default and every other
        /// type as null. A caller gives only a name and a type, so no property here gets a change
        /// callback.
        /// </summary>
        private static BindableProperty Create(string name, System.Type type) =>
            BindableProperty.Create(name, type, typeof(PickableList), type == typeof(Color) ? (object)Color.Default : null);

        /// <summary>
        /// The as cast yields null while BindingContext is unset or of another type, so every
        /// reader of ViewModel must handle null.
        /// </summary>
        public IPickableListViewModel ViewModel => BindingContext as IPickableListViewModel;

        /// <summary>
        /// Each wrapper reads and writes the BindableObject store, so setting a value raises the
        /// usual property change and the property can be bound or styled.
        /// </summary>
        public string EditActionText { get => (string)GetValue(EditActionTextProperty); set => SetValue(EditActionTextProperty, value); }
        public string EditActionIcon { get => (string)GetValue(EditActionIconProperty); set => SetValue(EditActionIconProperty, value); }
        public Color EditActionColor { get => (Color)GetValue(EditActionColorProperty); set => SetValue(EditActionColorProperty, value); }
        public string StateOnActionText { get => (string)GetValue(StateOnActionTextProperty); set => SetValue(StateOnActionTextProperty, value); }
        public string StateOnActionIcon { get => (string)GetValue(StateOnActionIconProperty); set => SetValue(StateOnActionIconProperty, value); }
        public Color StateOnActionColor { get => (Color)GetValue(StateOnActionColorProperty); set => SetValue(StateOnActionColorProperty, value); }
        public string StateOffActionText { get => (string)GetValue(StateOffActionTextProperty); set => SetValue(StateOffActionTextProperty, value); }
        public string StateOffActionIcon { get => (string)GetValue(StateOffActionIconProperty); set => SetValue(StateOffActionIconProperty, value); }
        public Color StateOffActionColor { get => (Color)GetValue(StateOffActionColorProperty); set => SetValue(StateOffActionColorProperty, value); }
    }
}
