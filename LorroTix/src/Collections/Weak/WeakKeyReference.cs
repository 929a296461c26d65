using System;
using System.Collections.Generic;

namespace LorroTix.Collections.Weak
{
    /// <summary>
    /// A weak reference to a key that remembers the key's hash code, so its slot can still be found
    /// after the key has been collected.
    /// </summary>
    internal sealed class WeakKeyReference<T> : WeakReference where T : class
    {
        public readonly int HashCode;

        public WeakKeyReference(T key, IEqualityComparer<T> comparer)
            : base(key)
        {
            HashCode = comparer.GetHashCode(key);
        }
    }

    /// <summary>
    /// Compares stored weak keys with each other and with plain keys used for look-ups. A collected
    /// key equals only its own weak reference, so dead entries can still be removed.
    /// </summary>
    internal sealed class WeakKeyComparer<T> : IEqualityComparer<object> where T : class
    {
        private readonly IEqualityComparer<T> _comparer;

        public WeakKeyComparer(IEqualityComparer<T> comparer)
        {
            _comparer = comparer;
        }

        public int GetHashCode(object obj)
        {
            var weakKey = obj as WeakKeyReference<T>;
            return weakKey != null ? weakKey.HashCode : _comparer.GetHashCode((T)obj);
        }

        public new bool Equals(object x, object y)
        {
            if (ReferenceEquals(x, y))
            {
                return true;
            }

            bool xIsDead;
            bool yIsDead;
            T first = GetTarget(x, out xIsDead);
            T second = GetTarget(y, out yIsDead);
            if (xIsDead || yIsDead)
            {
                return false;
            }
            return _comparer.Equals(first, second);
        }

        private static T GetTarget(object obj, out bool isDead)
        {
            var weakKey = obj as WeakKeyReference<T>;
            if (weakKey == null)
            {
                isDead = false;
                return (T)obj;
            }
            var target = (T)weakKey.Target;
            isDead = target == null;
            return target;
        }
    }
}
