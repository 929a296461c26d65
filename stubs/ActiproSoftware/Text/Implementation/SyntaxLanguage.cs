// Stand-in for Actipro's text model, written for this project from the calls its parts make.
using System;
using System.Collections.Generic;
using System.Linq;
using ActiproSoftware.Text.Utility;

namespace ActiproSoftware.Text.Implementation
{
    /// <summary>
    /// A language that holds services by type. A service is found under the type it was
    /// registered with, or else as the first registered service of that type.
    /// </summary>
    public class SyntaxLanguage : ISyntaxLanguage
    {
        private readonly Dictionary<Type, object> _services = new Dictionary<Type, object>();

        public SyntaxLanguage(string key)
        {
            Key = key;
        }

        public string Key { get; private set; }

        public event EventHandler<CollectionChangeEventArgs<object>> ServiceAdded;

        public event EventHandler<CollectionChangeEventArgs<object>> ServiceRemoved;

        public IEnumerable<Type> GetAllServiceTypes()
        {
            return _services.Keys.ToList();
        }

        public T GetService<T>()
        {
            object service = GetService(typeof(T));
            return service is T ? (T)service : default(T);
        }

        public object GetService(Type serviceType)
        {
            object service;
            if (_services.TryGetValue(serviceType, out service))
                return service;
            return _services.Values.FirstOrDefault(serviceType.IsInstanceOfType);
        }

        public void RegisterService<T>(T service)
        {
            RegisterService(typeof(T), service);
        }

        /// <summary>
        /// A null service unregisters the type; a new service replaces the one of that type.
        /// </summary>
        public void RegisterService(Type serviceType, object service)
        {
            if (service == null)
            {
                UnregisterService(serviceType);
                return;
            }

            UnregisterService(serviceType);
            _services[serviceType] = service;

            var handler = ServiceAdded;
            if (handler != null)
                handler(this, new CollectionChangeEventArgs<object>(service));
        }

        public void UnregisterService<T>()
        {
            UnregisterService(typeof(T));
        }

        public void UnregisterService(Type serviceType)
        {
            object service;
            if (!_services.TryGetValue(serviceType, out service))
                return;
            _services.Remove(serviceType);

            var handler = ServiceRemoved;
            if (handler != null)
                handler(this, new CollectionChangeEventArgs<object>(service));
        }
    }
}
