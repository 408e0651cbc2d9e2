/*
 * Lets an object attach itself to, and detach itself from, a Xamarin.Forms bindable object.
 */
using Xamarin.Forms;

namespace Brasavia.Mobile.App.Common.Collections
{
    public interface IAttachedObject
    {
        void AttachTo(BindableObject bindable);
        void DetachFrom(BindableObject bindable);
    }
}
