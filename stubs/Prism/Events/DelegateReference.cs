// Stand-in for the unserved package Prism (Prism.Core): only the members this project calls.
using System;
using System.Reflection;

namespace Prism.Events
{
    /// <summary>Keeps a delegate strongly, or weakly so that the subscriber can be collected.</summary>
    internal sealed class DelegateReference
    {
        private readonly Delegate strongDelegate;
        private readonly WeakReference weakTarget;
        private readonly MethodInfo method;
        private readonly Type delegateType;

        public DelegateReference(Delegate @delegate, bool keepReferenceAlive)
        {
            if (@delegate == null)
                throw new ArgumentNullException(nameof(@delegate));
            if (keepReferenceAlive || @delegate.Target == null)
            {
                strongDelegate = @delegate;
            }
            else
            {
                weakTarget = new WeakReference(@delegate.Target);
                method = @delegate.GetMethodInfo();
                delegateType = @delegate.GetType();
            }
        }

        public Delegate Target
        {
            get
            {
                if (strongDelegate != null)
                    return strongDelegate;
                var target = weakTarget.Target;
                return target == null ? null : method.CreateDelegate(delegateType, target);
            }
        }

        public bool TargetEquals(Delegate @delegate)
        {
            if (strongDelegate != null)
                return strongDelegate == @delegate;
            // Null gives false here; the library returns true once a weakly held, non-static
            // target has been collected.
            return @delegate != null && weakTarget.Target == @delegate.Target && method.Equals(@delegate.GetMethodInfo());
        }
    }
}
