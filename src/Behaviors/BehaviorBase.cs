/*
 * Base class for Xamarin.Forms behaviors that keeps a reference to the element it is attached to
 * and copies that element's BindingContext onto the behavior, so bindings on a derived behavior
 * resolve against the element's view model. Attaching subscribes to context changes, and detaching
 * unsubscribes and clears the reference.
 */
using System;
using Xamarin.Forms;

namespace AldaVan.Onstage.Core.Behaviors
{
    public class BehaviorBase<T> : Behavior<T> where T : BindableObject
    {
        public T AssociatedObject { get; private set; }

        protected override void OnAttachedTo(T bindable)
        {
            base.OnAttachedTo(bindable);

            AssociatedObject = bindable;

            // If the element has no context yet, nothing is copied here; the change handler copies
            // it once one is set.
            if (bindable?.BindingContext != null)
                BindingContext = bindable.BindingContext;

            bindable.BindingContextChanged += OnBindingContextChanged;
        }

        protected override void OnDetachingFrom(T bindable)
        {
            base.OnDetachingFrom(bindable);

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
