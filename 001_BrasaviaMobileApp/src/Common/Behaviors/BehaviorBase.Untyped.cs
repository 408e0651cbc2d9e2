using System;
using Xamarin.Forms;

namespace Brasavia.Mobile.App.Common.Behaviors
{
    /// <summary>
    /// Untyped base of BehaviorBase&lt;T&gt;: refuses to attach to anything that is not of the
    /// associated type.
    /// </summary>
    public abstract class BehaviorBase : Behavior<Element>
    {
        private readonly Type _associatedType;

        protected BehaviorBase(Type associatedType)
        {
            _associatedType = associatedType;
        }

        protected override void OnAttachedTo(BindableObject bindable)
        {
            if (!_associatedType.IsInstanceOfType(bindable))
                throw new InvalidOperationException($"{GetType().Name} can only be attached to {_associatedType.Name}");
            base.OnAttachedTo(bindable);
        }
    }
}
