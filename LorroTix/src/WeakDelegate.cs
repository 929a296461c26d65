using System;
using System.Reflection;

namespace LorroTix
{
    /// <summary>
    /// Holds a delegate without keeping its target alive. StrongDelegate rebuilds the delegate
    /// while the target lives and gives null once it has been collected. A delegate to a static
    /// method has no target and never goes away.
    /// </summary>
    public class WeakDelegate<T> where T : class
    {
        private readonly WeakReference _target;
        private readonly MethodInfo _method;

        public WeakDelegate(T strongDelegate)
        {
            var d = strongDelegate as Delegate;
            if (d == null)
            {
                throw new ArgumentException("The value must be a delegate.", "strongDelegate");
            }
            if (d.GetInvocationList().Length != 1)
            {
                throw new ArgumentException("Only a delegate with a single method can be held weakly.", "strongDelegate");
            }

            _method = d.Method;
            if (d.Target != null)
            {
                _target = new WeakReference(d.Target);
            }
        }

        public T StrongDelegate
        {
            get
            {
                if (_target == null)
                {
                    return (T)(object)Delegate.CreateDelegate(typeof(T), _method);
                }

                var target = _target.Target;
                if (target == null)
                {
                    return null;
                }
                return (T)(object)Delegate.CreateDelegate(typeof(T), target, _method);
            }
        }
    }
}
