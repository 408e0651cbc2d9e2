/*
 * Copies a CollectionView's binding context onto its header and footer each time the view's
 * context changes. Bindings inside the header and footer then resolve against the same object as
 * the list.
 */
using System;
using Xamarin.Forms;

namespace Brasavia.Mobile.App.Common.Behaviors
{
    public class CollectionViewSetHeaderFooterBindingContextBehavior : Behavior<CollectionView>
    {

        protected override void OnAttachedTo(CollectionView collectionView)
        {
            base.OnAttachedTo(collectionView);
            // The handler is removed again in OnDetachingFrom, so a detached behavior stops
            // reacting to this view.
            collectionView.BindingContextChanged += CollectionView_BindingContextChanged;
        }

        protected override void OnDetachingFrom(CollectionView collectionView)
        {
            base.OnDetachingFrom(collectionView);
            collectionView.BindingContextChanged -= CollectionView_BindingContextChanged;
        }

        private void CollectionView_BindingContextChanged(object sender, EventArgs e)
        {
            var collectionView = sender as CollectionView;

            if (collectionView == null)
            {
                return;
            }

            // Only headers and footers that are BindableObjects can take a context. A header given
            // as a plain string or data object is left as it is.
            if (collectionView.Header is BindableObject header)
            {
                // This is a reference comparison. It skips the assignment when the context already
                // matches, so no redundant context change is raised on the header.
                if (header.BindingContext != collectionView.BindingContext)
                {
                    header.BindingContext = collectionView.BindingContext;
                }

            }

            if (collectionView.Footer is BindableObject footer)
            {
                if (footer.BindingContext != collectionView.BindingContext)
                {
                    footer.BindingContext = collectionView.BindingContext;
                }
            }
        }

    }
}
