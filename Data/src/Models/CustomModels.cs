using System;
using System.Collections.Generic;
using System.Linq;
using IronPython.Runtime.Types;

namespace Data.Models
{
    /// <summary>
    /// Registers custom models so that the ModelController can process and create them when needed.
    /// </summary>
    public static class CustomModels
    {
        private static Dictionary<string, List<string>> _map = new Dictionary<string, List<string>>();

        /// <summary>
        /// modelType is not stored; the name alone is the key, and registering the same name again
        /// replaces the earlier field names.
        /// </summary>
        public static void Register(Type modelType, string name, IEnumerable<string> fieldNames)
        {
            // The field names are copied at registration, so later changes to the passed sequence
            // are not seen.
            _map[name] = fieldNames.ToList();
        }

        /// <summary>
        /// Null, not an empty list, for names never registered.
        /// </summary>
        internal static IEnumerable<string> GetFieldNames(string typeName)
        {
            List<string> fieldNames;
            if (_map.TryGetValue(typeName, out fieldNames))
                return fieldNames;

            // no custom models matched type name
            return null;
        }

        /// <summary>
        /// The custom models base type.
        /// </summary>
        public static Type BaseType { get; set; }

        /// <summary>
        /// Returns the name of a custom model from its type, given that the type is a custom model.
        /// </summary>
        public static string GetCustomModelName(Type t)
        {
            // if the model is not a custom model, then return an empty string.
            if (!BaseType.IsAssignableFrom(t))
                return "";

            // The name is the Python class's __name__, which is what Register is keyed by.
            var pythonType = DynamicHelpers.GetPythonTypeFromType(t);
            return PythonType.Get__name__(pythonType);
        }
    }
}
