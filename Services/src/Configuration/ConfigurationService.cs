/*
 * Keeps one configuration section instance per type in a static cache, creating each by reflection
 * the first time GetSection asks for it. Save writes every dirty cached section in one settings
 * transaction, commits it, and then signals other processes through
 * InterProcessConfigurationService. When that service reports a change made elsewhere, the handler
 * subscribed in the static constructor runs Reload, which re-initializes every cached section with
 * forced loading, and then raises OnConfigurationUpdatedExternallyEvent. Only sections that have
 * already been requested are saved, reloaded or replaced.
 */
using Zalvetor.Common.Services.Infrastructure;
using Services.Application;
using Services.Configuration.Interprocess;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Utils.IO;

namespace Services.Configuration
{
    public static class ConfigurationService
    {
        /// <summary>
        /// Keyed by the concrete section type, so every GetSection&lt;T&gt; call for the same T
        /// gets the same shared instance.
        /// </summary>
        private static readonly Dictionary<Type, ConfigurationSection> _configurationType2ConfigurationSection = new Dictionary<Type, ConfigurationSection>();
        public static event Action OnConfigurationUpdatedExternallyEvent;

        #region Constructors

        static ConfigurationService()
        {
            // Subscribing here happens on first use of the class, and the handler then runs on the
            // interprocess service's background worker thread, not on the caller's thread.
            InterProcessConfigurationService.ConfigurationUpdatedExternally += OnConfigurationUpdatedExternally;
        }

        #endregion

        #region Private Methods

        private static void OnConfigurationUpdatedExternally()
        {
            Reload();
            // Copying the delegate to a local first means a handler removed between the null check
            // and the call cannot leave a null to invoke.
            var handle = OnConfigurationUpdatedExternallyEvent;
            if (handle != null)
            {
                handle();
            }
        }

        private static ConfigurationSection LoadSection(Type configType)
        {
            // Adding an empty string turns the Type into its full name, and CreateInstance then
            // runs the public parameterless constructor of that type from the type's own assembly.
            return (ConfigurationSection)Assembly.GetAssembly(configType).CreateInstance(configType + "");
        }

        #endregion

        #region Public Methods - CRUD

        /// <summary>
        /// Reloads the current data of a ConfigSection from the db if it exists.
        /// </summary>
        /// <param name="configType">Type of configuration to reload</param>
        public static void ReloadSection(Type configType)
        {
            ConfigurationSection lastVersion;
            // Only an already cached type is replaced; an unrequested type is ignored because
            // GetSection will load it fresh anyway. Callers that still hold the old instance keep
            // it.
            if (_configurationType2ConfigurationSection.TryGetValue(configType, out lastVersion))
            {
                _configurationType2ConfigurationSection[configType] = LoadSection(configType);
            }
        }

        public static T GetSection<T>() where T : ConfigurationSection
        {
            Type configurationType = typeof(T);
            ConfigurationSection section;
            if (!_configurationType2ConfigurationSection.TryGetValue(configurationType, out section))
            {
                section = LoadSection(typeof(T));
                _configurationType2ConfigurationSection.Add(configurationType, section);
            }
            // Runs on every call, not only when the section is first created.
            section.InitializeProperties();
            return (T)section;
        }

        public static string GetSectionName<T>() where T : ConfigurationSection
        {
            Type configurationType = typeof(T);
            // Passing false means an attribute declared only on a base class is not found, and an
            // ArgumentException follows.
            object[] configurationSectionAttributes = configurationType.GetCustomAttributes(typeof(ConfigurationSectionAttribute), false);
            if (configurationSectionAttributes.Length < 1)
            {
                throw new ArgumentException(string.Format("{0} has no ConfigurationSection attribute", configurationType));
            }
            return (configurationSectionAttributes[0] as ConfigurationSectionAttribute).SectionName;
        }

        public static void Save()
        {
            using (var context = new SettingsContext())
            {
                using (var tran = context.GetTransaction())
                {
                    // All dirty sections write through the same transaction, and if any Save
                    // throws, Commit is skipped and the transaction is disposed without
                    // committing.
                    foreach (ConfigurationSection configurationSection in _configurationType2ConfigurationSection.Values.Where(cs => cs.IsDirty))
                    {
                        configurationSection.Save(tran);
                    }
                    tran.Commit();
                }
            }

            // Other processes are signalled only after the commit, so they reload data that is
            // already stored.
            NotifyConfigChanges();
        }

        private static void NotifyConfigChanges()
        {
            InterProcessConfigurationService.PassConfigChangesToProcesses();
        }

        public static void Reload()
        {
            // Changes the process-wide current directory before any section reloads.
            DirectoryUtil.SetCurrentDirectoryToAssemblyPath();
            // Takes a snapshot of the values, so the loop does not run over the live dictionary.
            var configTypes = _configurationType2ConfigurationSection.Values.ToArray();
            foreach (ConfigurationSection configuration in configTypes)
            {
                configuration.InitializeProperties(true);
            }
        }

        #endregion
    }

    
}
