/*
 * Asks a view model for more rows as list items scroll into view. Each appearing item is passed to
 * the LoadMoreItems command of a binding context that implements
 * ILoadMoreSupportIncrementalLoading. The binding context is copied from the ListView so the
 * behavior sees the same view model.
 */
using System;
using Brasavia.Mobile.App.Common.Controls.List;
using Xamarin.Forms;

namespace Brasavia.Mobile.App.Common.Behaviors
{
    public class ListViewLoadMoreBehavior : Behavior<ListView>
    {
        
        public ListView AssociatedObject { get; private set; }

        protected override void OnAttachedTo(ListView bindable)
        {
            base.OnAttachedTo(bindable);
            AssociatedObject = bindable;
            bindable.BindingContextChanged += OnBindingContextChanged;
            bindable.ItemAppearing += Bindable_ItemAppearing;
        }

        /// <summary>
        /// Fires for every appearing item, not only the last one, and the command receives the item
        /// to decide when to load. Nothing happens if the context lacks the interface or the
        /// command is null.
        /// </summary>
        private void Bindable_ItemAppearing(object sender, Xamarin.Forms.ItemVisibilityEventArgs e)
        {
            (BindingContext as ILoadMoreSupportIncrementalLoading)?.LoadMoreItems?.Execute(e.Item);
        }

        protected override void OnDetachingFrom(ListView bindable)
        {
            base.OnDetachingFrom(bindable);
            bindable.ItemAppearing -= Bindable_ItemAppearing;
            bindable.BindingContextChanged -= OnBindingContextChanged;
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
