/*
 * Turns ListView item taps into calls of a bindable command. The behavior borrows the list's
 * BindingContext and keeps it current, so the command can be bound like any other property in the
 * list's context. Each tap also clears the list's selection.
 */
using System.Windows.Input;
using Xamarin.Forms;

namespace Brasavia.Mobile.App.Common.Behaviors
{
    /// <summary>
    /// Runs Command with the tapped item and clears the selection. The behavior takes the list's
    /// BindingContext, so Command can be bound to the page's view model.
    /// </summary>
    public class ListViewTapBehavior : BehaviorBase<ListView>
    {
        public static readonly BindableProperty CommandProperty =
            BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(ListViewTapBehavior));

        public ICommand Command
        {
            get => (ICommand)GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }

        protected override void OnAttachedTo(ListView bindable)
        {
            base.OnAttachedTo(bindable);
            // Behaviors do not inherit their host's BindingContext, so it is copied here and again
            // on every later change through OnListBindingContextChanged.
            BindingContext = bindable.BindingContext;
            bindable.BindingContextChanged += OnListBindingContextChanged;
            bindable.ItemTapped += OnItemTapped;
        }

        protected override void OnDetachingFrom(ListView bindable)
        {
            bindable.BindingContextChanged -= OnListBindingContextChanged;
            bindable.ItemTapped -= OnItemTapped;
            // Cleared on detach so the behavior stops holding the list's context.
            BindingContext = null;
            base.OnDetachingFrom(bindable);
        }

        private void OnListBindingContextChanged(object sender, System.EventArgs e) => BindingContext = ((BindableObject)sender).BindingContext;

        private void OnItemTapped(object sender, ItemTappedEventArgs e)
        {
            ((ListView)sender).SelectedItem = null;
            // The command runs only when it is set and CanExecute returns true for the tapped
            // item, which is passed in as the parameter.
            if (Command?.CanExecute(e.Item) == true)
                Command.Execute(e.Item);
        }
    }
}
