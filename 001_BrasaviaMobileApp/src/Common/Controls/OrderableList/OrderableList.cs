using System.Windows.Input;
using Xamarin.Forms;

namespace Brasavia.Mobile.App.Common.Controls.OrderableList
{
    /// <summary>
    /// A ListView that only adds two bindable command slots for drag start and drag end; nothing
    /// shown here executes them.
    /// </summary>
    public class OrderableList : ListView
    {
        /// <summary>
        /// Registered with a null default and OneWay binding, so a bound view-model command flows
        /// into the control but is never written back.
        /// </summary>
        public static readonly BindableProperty DragStartCommandProperty =
            BindableProperty.Create(
                propertyName: nameof(DragStartCommand),
                returnType: typeof(ICommand),
                declaringType: typeof(OrderableList),
                defaultValue: default(ICommand),
                defaultBindingMode: BindingMode.OneWay);

        public ICommand DragStartCommand
        {
            get { return (ICommand)GetValue(DragStartCommandProperty); }
            // Setting through SetValue rather than a field is what lets bindings and styles supply
            // or observe the command.
            set { SetValue(DragStartCommandProperty, value); }
        }

        /// <summary>
        /// Separate from the start command, so either can stay null independently.
        /// </summary>
        public static readonly BindableProperty DragEndCommandProperty =
            BindableProperty.Create(
                propertyName: nameof(DragEndCommand),
                returnType: typeof(ICommand),
                declaringType: typeof(OrderableList),
                defaultValue: default(ICommand),
                defaultBindingMode: BindingMode.OneWay);

        public ICommand DragEndCommand
        {
            get { return (ICommand)GetValue(DragEndCommandProperty); }
            set { SetValue(DragEndCommandProperty, value); }
        }
    }
}
