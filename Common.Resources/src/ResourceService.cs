using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Resources;

namespace Common.Resources
{
    /// <summary>
    /// The program's string table. A key is looked up in the main resources first and then in the
    /// resources of every appended assembly, in the order they were appended. A key that no
    /// resource holds as a string comes back unchanged, so callers can show it or compare it
    /// with the key to see that it is missing.
    /// </summary>
    public static class ResourceService
    {
        private const string ResourcesExtension = ".resources";

        private static readonly object _sync = new object();
        private static readonly HashSet<Assembly> _appendedAssemblies = new HashSet<Assembly>();
        private static int _mainCount;
        // Replaced, never changed, so lookups read it without a lock while assemblies keep loading.
        private static ResourceManager[] _managers = new ResourceManager[0];
        private static CultureInfo _culture;

        /// <summary>
        /// Adds the program's main strings; they are searched before every appended assembly.
        /// </summary>
        public static void AppendMainResource(ResourceManager resourceManager)
        {
            if (resourceManager == null)
                throw new ArgumentNullException("resourceManager");

            lock (_sync)
            {
                var managers = new List<ResourceManager>(_managers);
                managers.Insert(_mainCount++, resourceManager);
                _managers = managers.ToArray();
            }
        }

        /// <summary>
        /// Adds every .resources table embedded in the assembly. Dynamic assemblies, satellite
        /// assemblies (read through their main assembly's tables) and assemblies already added are skipped.
        /// </summary>
        public static void AppendResources(Assembly assembly)
        {
            if (assembly == null || assembly.IsDynamic || !string.IsNullOrEmpty(assembly.GetName().CultureName))
                return;

            lock (_sync)
            {
                if (!_appendedAssemblies.Add(assembly))
                    return;

                var managers = new List<ResourceManager>(_managers);
                foreach (string name in assembly.GetManifestResourceNames())
                {
                    if (name.EndsWith(ResourcesExtension, StringComparison.OrdinalIgnoreCase))
                        managers.Add(new ResourceManager(name.Substring(0, name.Length - ResourcesExtension.Length), assembly));
                }
                _managers = managers.ToArray();
            }
        }

        /// <summary>
        /// Sets the language of later lookups; null means the thread's current UI culture.
        /// </summary>
        public static void SetLanguage(CultureInfo culture)
        {
            _culture = culture;
        }

        /// <summary>
        /// Returns the text stored under the key, or the key itself when no resource holds it.
        /// </summary>
        public static string GetString(string key)
        {
            if (string.IsNullOrEmpty(key))
                return key;

            CultureInfo culture = _culture;
            foreach (ResourceManager manager in _managers)
            {
                string value = manager.GetObject(key, culture) as string;
                if (value != null)
                    return value;
            }
            return key;
        }

        /// <summary>
        /// Returns the text stored under the key with its placeholders filled from the arguments.
        /// </summary>
        public static string GetString(string key, params object[] args)
        {
            string format = GetString(key);
            if (format == null || args == null || args.Length == 0)
                return format;

            return string.Format(format, args);
        }
    }
}
