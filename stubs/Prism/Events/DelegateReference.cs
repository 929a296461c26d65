// Stand-in for Prism 4 (Microsoft.Practices.Prism), written for this project from the calls its parts make.
using System;
using System.Reflection;

namespace Microsoft.Practices.Prism.Events
{
    /// <summary>
    /// Holds a subscriber's delegate either strongly or through a weak reference to its target
    /// object, so that a subscription alone does not keep the subscriber alive.
    /// </summary>
    internal sealed class DelegateReference
    {
        private readonly Delegate _delegate;
        private readonly WeakReference _target;
        private readonly MethodInfo _method;
        private readonly Type _delegateType;

        public DelegateReference(Delegate value, bool keepReferenceAlive)
        {
            // A static method has no target to lose, so it is kept as it is.
            if (keepReferenceAlive || value.Target == null)
            {
                _delegate = value;
            }
            else
            {
                _target = new WeakReference(value.Target);
                _method = value.Method;
                _delegateType = value.GetType();
            }
        }

        /// <summary>
        /// The delegate, or null once its target has been collected.
        /// </summary>
        public Delegate Delegate
        {
            get
            {
                if (_delegate != null)
                    return _delegate;
                object target = _target.Target;
                return target == null ? null : Delegate.CreateDelegate(_delegateType, target, _method);
            }
        }

        /// <summary>
        /// True when the other delegate calls the same method on the same object.
        /// </summary>
        public bool Matches(Delegate other)
        {
            if (other == null)
                return false;
            if (_delegate != null)
                return _delegate.Equals(other);
            return ReferenceEquals(_target.Target, other.Target) && _method.Equals(other.Method);
        }
    }
}
