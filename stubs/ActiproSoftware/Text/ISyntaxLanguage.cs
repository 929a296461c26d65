// Stand-in for Actipro's text model, written for this project from the calls its parts make.
using System;
using System.Collections.Generic;
using ActiproSoftware.Text.Utility;

namespace ActiproSoftware.Text
{
    /// <summary>
    /// A language: a key and the services (taggers, completion, adornments...) registered on it,
    /// each under a type.
    /// </summary>
    public interface ISyntaxLanguage
    {
        string Key { get; }

        IEnumerable<Type> GetAllServiceTypes();

        T GetService<T>();

        object GetService(Type serviceType);

        void RegisterService<T>(T service);

        void RegisterService(Type serviceType, object service);

        void UnregisterService<T>();

        void UnregisterService(Type serviceType);

        event EventHandler<CollectionChangeEventArgs<object>> ServiceAdded;

        event EventHandler<CollectionChangeEventArgs<object>> ServiceRemoved;
    }
}
