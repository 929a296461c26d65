/*
 * Keeps a registry of data displayer plugins. Initialize scans the plugin types implementing
 * IDataDisplayer and records one descriptor per DataDisplayerAttribute on each, holding its view
 * type, display types and priority. Lookups then either filter descriptors by display type or find
 * the first descriptor for a displayer type. Until Initialize runs, the registry is empty and
 * every lookup finds nothing.
 */
using System;
using System.Collections.Generic;
using Logic.Services.Plugins;
using WPFComponents.Core;

namespace WPFComponents.Services.DataDisplay
{
    /// <summary>
    /// Keeps track of all IDataDisplayers
    /// </summary>
    public static class DataDisplayService
    {
        /// <summary>
        /// The registered data displayers
        /// </summary>
        static readonly DataDisplayersCollection _dataDisplayers = new DataDisplayersCollection();

        class DataDisplayersCollection : List<DataDisplayerDescriptor> { }

        /// <summary>
        /// Initialize the data displays
        /// </summary>
        public static void Initialize()
        {
            LoadDataDisplayers();
        }

        /// <summary>
        /// Iterates over all registered IDataDisplayer instances for a given
        /// display type
        /// </summary>
        /// <param name="displayType"></param>
        /// <returns></returns>
        internal static IEnumerable<DataDisplayerDescriptor> GetDataDisplayers(string displayType)
        {
            // Lazy and in registration order; a descriptor matches when its DisplayTypes array
            // contains displayType by exact, case-sensitive string equality.
            foreach(var d in _dataDisplayers)
            {
                if(Array.IndexOf(d.DisplayTypes, displayType) >= 0)
                    yield return d;
            }
        }

        /// <summary>
        /// Unregistered types get priority 0.0. If a type has several attributes, the priority of
        /// its first registered descriptor is used.
        /// </summary>
        internal static double GetDisplayerPriority(Type type)
        {
            DataDisplayerDescriptor descriptor = GetDescriptorForType(type);

            if(descriptor == null) return 0.0;

            return descriptor.Priority;
        }

        private static void LoadDataDisplayers()
        {

            foreach(Type type in PluginsService.GetAvailablePlugins<IDataDisplayer>())
            {
                // inherit is true, so attributes declared on base classes count too, and a type
                // with several attributes adds several descriptors.
                foreach(System.Attribute attribute in type.GetCustomAttributes(typeof(DataDisplayerAttribute), true))
                {
                    var dataDisplayerAttribute = attribute as DataDisplayerAttribute;
                    if(dataDisplayerAttribute == null) continue;

                    var descriptor = new DataDisplayerDescriptor(type, dataDisplayerAttribute.ViewType, dataDisplayerAttribute.DisplayTypes, dataDisplayerAttribute.Priority);

                    _dataDisplayers.Add(descriptor);
                }
            }
        }

        /// <summary>
        /// Returns the first descriptor registered for the type, or null.
        /// </summary>
        private static DataDisplayerDescriptor GetDescriptorForType(Type type)
        {
            foreach(DataDisplayerDescriptor descriptor in _dataDisplayers)
            {
                if(descriptor.DisplayerType == type)
                    return descriptor;
            }

            return null;
        }
    }

    /// <summary>
    /// Holds one displayer type's registration; its properties can only be set through the
    /// constructor.
    /// </summary>
    internal class DataDisplayerDescriptor
    {
        public DataDisplayerDescriptor(Type displayerType, Type viewType, string[] displayTypes, double priority)
        {
            DisplayerType = displayerType;
            ViewType = viewType;
            DisplayTypes = displayTypes;
            Priority = priority;
        }

        public Type DisplayerType { get; private set; }
        public Type ViewType { get; private set; }
        public string[] DisplayTypes { get; private set; }
        public double Priority { get; private set; }
    }
}
