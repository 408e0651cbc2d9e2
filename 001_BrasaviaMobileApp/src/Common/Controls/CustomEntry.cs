/*
 * Extends Entry with three bindable properties: whether all text is selected on focus, an update
 * mode, and a view that takes focus next. Only NextView is used in this code. RunReturnAction
 * switches on the entry's ReturnType, and for Next it calls OnNext, which hands focus to NextView.
 */
using Brasavia.Mobile.App.Common.Enums;
using Xamarin.Forms;

namespace Brasavia.Mobile.App.Common.Controls
{
    public class CustomEntry : Entry
    {
        /// <summary>
        /// Defaults to false, so text is not selected on focus unless this is set.
        /// </summary>
        public static readonly BindableProperty SelectAllOnFocusProperty =
            BindableProperty.Create(nameof(SelectAllOnFocus), typeof(bool), typeof(CustomEntry), false,
                BindingMode.OneWay);

        /// <summary>
        ///     The select all on focus property
        /// </summary>
        public bool SelectAllOnFocus
        {
            get => (bool)GetValue(SelectAllOnFocusProperty);
            set => SetValue(SelectAllOnFocusProperty, value);
        }

        /// <summary>
        /// Defaults to Immediately; with OneTime mode, a binding sets the value once and ignores
        /// later source changes.
        /// </summary>
        public static readonly BindableProperty UpdateModeProperty =
            BindableProperty.Create(nameof(UpdateMode), typeof(UpdateMode), typeof(CustomEntry),
                UpdateMode.Immediately, BindingMode.OneTime);

        public UpdateMode UpdateMode
        {
            get => (UpdateMode)GetValue(UpdateModeProperty);
            set => SetValue(UpdateModeProperty, value);
        }

        public static readonly BindableProperty NextViewProperty =
            BindableProperty.Create(nameof(NextView), typeof(View), typeof(CustomEntry), null, BindingMode.OneWay);

        public View NextView
        {
            get => (View)GetValue(NextViewProperty);
            set => SetValue(NextViewProperty, value);
        }

        /// <summary>
        /// Done, Search, Send, Go and any other value do nothing; only Next moves focus.
        /// </summary>
        public void RunReturnAction()
        {
            switch (ReturnType)
            {
                case ReturnType.Done:
                case ReturnType.Search:
                case ReturnType.Send:
                case ReturnType.Go:
                    break;
                case ReturnType.Next:
                    OnNext();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// The cast yields null if NextView is unset or does not implement IFocusable, so the call
        /// is skipped and focus stays put.
        /// </summary>
        public void OnNext()
        {
            (NextView as IFocusable)?.SetFocus();
        }
    }
}
