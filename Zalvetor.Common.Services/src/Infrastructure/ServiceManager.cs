using System;
using System.Collections.Generic;

namespace Zalvetor.Common.Services.Infrastructure
{
    /// <summary>
    /// The program's service registry. Each registered type has one instance, made by its factory
    /// on the first Get and handed out from then on. Get answers null (default) for a type that
    /// was never registered.
    /// </summary>
    public static class ServiceManager
    {
        private static readonly object _sync = new object();
        private static readonly Dictionary<Type, Func<object>> _factories = new Dictionary<Type, Func<object>>();
        private static readonly Dictionary<Type, object> _instances = new Dictionary<Type, object>();

        /// <summary>
        /// Registers the factory of a service; registering a type again replaces its factory and
        /// drops the instance made by the old one.
        /// </summary>
        public static void Register<T>(Func<T> factory)
        {
            if (factory == null)
                throw new ArgumentNullException("factory");

            lock (_sync)
            {
                _factories[typeof(T)] = () => factory();
                _instances.Remove(typeof(T));
            }
        }

        public static T Get<T>()
        {
            lock (_sync)
            {
                object instance;
                if (_instances.TryGetValue(typeof(T), out instance))
                    return (T)instance;

                Func<object> factory;
                if (!_factories.TryGetValue(typeof(T), out factory))
                    return default(T);

                instance = factory();
                _instances[typeof(T)] = instance;
                return (T)instance;
            }
        }
    }
}
