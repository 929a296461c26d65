/*
 * Keeps a process-wide table of link callbacks keyed by type, where registering a type again
 * replaces its earlier callback. Link looks up the callback for T and passes it the value and data
 * store.
 */
using System;
using System.Collections.Generic;
using Data.Memory;
using Data.Store;
using Utils.Streams;

namespace Data.Fields
{
    public static class FieldDataLinker
    {
        #region public Methods

        public delegate void LinkAction(object target, DataStore dataStore);
        public static void Link<T>(T value, DataStore dataStore)
        {
            LinkAction action;
            // The lookup uses the compile-time T, not the value's runtime type, and with no
            // registered handler the call does nothing.
            if (LinkActions.TryGetValue(typeof(T), out action))
                action(value, dataStore);
        }

        public static void AddLinkHandler<T>(LinkAction action)
        {
            LinkActions[typeof(T)] = action;
        }

        #endregion

        #region private members
        private static readonly Dictionary<Type,LinkAction> LinkActions = new Dictionary<Type,LinkAction>();
        
        #endregion
    }
}
