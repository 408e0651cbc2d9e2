/*
 * Generic base behavior that narrows the attach and detach hooks to type T by casting the bindable
 * and passing it to typed overloads that subclasses can override.
 */
using Xamarin.Forms;

namespace Brasavia.Mobile.App.Common.Behaviors
{
    public abstract class BehaviorBase<T>: BehaviorBase where T : BindableObject
    {
        protected BehaviorBase() : base(typeof(T))
        {}

        protected override void OnAttachedTo(BindableObject bindable)
        {
            base.OnAttachedTo(bindable);
            // On attach, base setup runs before the typed hook; on detach, the typed hook runs
            // before base teardown. A bindable that is not a T throws InvalidCastException here.
            OnAttachedTo((T)bindable);
        }

        protected virtual void OnAttachedTo(T bindable)
        {
        }

        protected override void OnDetachingFrom(BindableObject bindable)
        {
            OnDetachingFrom((T)bindable);
            base.OnDetachingFrom(bindable);
        }

        protected virtual void OnDetachingFrom(T bindable)
        {
        }
    }
}
