using System.Collections.Generic;
using System.ComponentModel;

namespace Services.Configuration
{
    /// <summary>
    /// Configlet collection wrapper interface.
    /// Methods of the interface are used at configuration configlet collection layer and are tailored
    /// according to their needs.
    /// </summary>
    public interface IConfigletCollection : INotifyPropertyChanged
    {
        /// <summary>
        /// Returns the items for a configuration section and one of its properties, by name.
        /// </summary>
        IEnumerable<Config> GetConfigItems(string sectionName, string configurationPropertyName);

        /// <summary>
        /// Replaces the collection's contents with the given items.
        /// </summary>
        void Set(IEnumerable<Config> items);
    }
}
