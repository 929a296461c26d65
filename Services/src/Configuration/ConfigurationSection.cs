/*
 * Maps the public properties of a derived settings class onto key/value Config rows stored under
 * one section name, using reflection to read and write them. The section name comes from an
 * attribute on the concrete type and is read once in the constructor. InitializeProperties loads
 * the section's rows from a static SettingsContext shared by all sections. It sets simple
 * properties from attribute defaults and then from stored strings, and hands rows with a matching
 * key prefix to collection properties. Save deletes every row of the section and writes a fresh
 * set in a transaction. OnPropertyChanged marks the section dirty, and loading or saving clears
 * that flag.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Globalization;
using Services.Db;
using Services.Db.Queries;

namespace Services.Configuration
{
    /// <summary>
    /// Implements basic capabilities in derived classes for Auto-Init/Save configuration logic
    /// in the Configuration.db database.
    /// derived class MUST be marked with the attribute ConfigurationSectionAttribute
    /// </summary>
    public abstract class ConfigurationSection : INotifyPropertyChanged
    {
        private readonly string _sectionName;
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Rows from the last TryGetDbConfigSection call; InitializeConfigletProperty reads them
        /// only when _isDbSectionInitialized is true.
        /// </summary>
        private IEnumerable<Config> _sectionConfigs;
        /// <summary>
        /// Maps ElementKey to ElementValue for non-collection rows; a repeated key keeps the value
        /// of the last row seen.
        /// </summary>
        private readonly Dictionary<string, string> _sectionKeyValuePairs;

        /// <summary>
        /// True once a load found at least one row for the section. While it is true,
        /// InitializeProperties(false) returns without querying again.
        /// </summary>
        protected bool _isDbSectionInitialized;

        //Global
        private static readonly SettingsContext _context = new SettingsContext();
        /// <summary>
        /// The attribute type whose DefaultValue seeds simple properties before stored values are
        /// applied.
        /// </summary>
        private static readonly Type _defaultValueAttributeType = typeof(PropertySettingsAttribute);

        /// <summary>
        /// update on property changed classes so that
        /// setting the IsDirty flag to false would not get
        /// lost
        /// </summary>
        public bool IsDirty { get; protected internal set; }

        /// <summary>
        /// Get's the Section name from derived class
        /// </summary>
        /// <returns></returns>
        private string GetSectionName()
        {
            Type sectionType = GetType();
            // GetType returns the concrete derived type, so the attribute must be on the subclass
            // actually being constructed.
            object attribute = Attribute.GetCustomAttribute(sectionType, typeof(ConfigurationSectionAttribute));

            if (attribute == null)
            {
                throw new Exception(string.Format("Configuration section ({0}) must have a ConfigurationSection Attribute", sectionType));
            }

            var configAttrib = (ConfigurationSectionAttribute)attribute;
            return configAttrib.SectionName;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        protected ConfigurationSection()
        {
            _sectionKeyValuePairs = new Dictionary<string, string>();
            // A subclass without the attribute fails here, at construction, rather than at the
            // first load or save.
            _sectionName = GetSectionName();

            // Every OnPropertyChanged call marks the section dirty, including calls raised by
            // setters while values are being loaded.
            PropertyChanged += (sender, args) => IsDirty = true;
        }

        /// <summary>
        /// Must write a call to this function in derived class constructor
        /// </summary>
        internal void InitializeProperties()
        {
            InitializeProperties(false);
        }

        /// <summary>
        /// Must write a call to this function in derived class constructor
        /// </summary>
        public virtual void InitializeProperties(bool forceLoadingFromDb)
        {
            // For example, a first call loads from the database and a second call with false
            // returns at once, while true reloads. If the section had no rows, the flag stays
            // false and each call queries again.
            if (_isDbSectionInitialized && forceLoadingFromDb==false)
            {
                return;
            }

            // Cleared so keys removed from the database since the previous load do not leak into
            // this one.
            _sectionKeyValuePairs.Clear();
            _isDbSectionInitialized = TryGetDbConfigSection();

            // Unlike Save, this walks every public property. A property with no stored key and no
            // default is left as it is.
            foreach (PropertyInfo property in GetType().GetProperties())
            {
                if (IsConfigletProperty(property))
                {
                    InitializeConfigletProperty(property);
                }
                else
                {
                    InitializeSimpleProperty(property);
                }
            }
            // Reset last because setters run during loading may have raised PropertyChanged and
            // set the flag.
            IsDirty = false;
        }

        /// <summary>
        /// For basic property using string, enums, etc
        /// </summary>
        /// <param name="property"></param>
        private void InitializeSimpleProperty(PropertyInfo property)
        {
            string name = property.Name;
            Type propertyType = property.PropertyType;
            PropertySettingsAttribute defaultAttribute = (PropertySettingsAttribute)Attribute.GetCustomAttribute(property, _defaultValueAttributeType);
            Object defaultPropertyValue = null;

            // The default is applied first, so a missing or unconvertible stored value leaves the
            // default in place.
            if (defaultAttribute != null && defaultAttribute.DefaultValue != null)
            {
                defaultPropertyValue = defaultAttribute.DefaultValue;
                property.SetValue(this, defaultPropertyValue, null);
            }

            if (_sectionKeyValuePairs.ContainsKey(name))
            {
                string propertyValue = _sectionKeyValuePairs[name];
                // A conversion failure is swallowed, and the property keeps its default, or its
                // previous value when there is no default.
                try
                {
                    TypeConverter converter = TypeDescriptor.GetConverter(propertyType);
                    // InvariantCulture matches GetSimpleProperty, so a double 1.5 is saved as
                    // "1.5" and parsed back the same on any machine culture.
                    defaultPropertyValue = converter.ConvertFromString(null, CultureInfo.InvariantCulture, propertyValue);
                    property.SetValue(this, defaultPropertyValue, null);
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// For more complex entities like lists
        /// </summary>
        /// <param name="property"></param>
        private void InitializeConfigletProperty(PropertyInfo property)
        {
            // With no rows, the collection keeps whatever contents the derived class gave it.
            if (!_isDbSectionInitialized)
            {               
                return;
            }

            string configLetName = property.Name;
            // The collection instance must already exist, since rows are pushed into it with Set
            // rather than replacing the property.
            var configletObject = (IConfigletCollection)property.GetValue(this, null);
            List<Config> matches = new List<Config>();
            foreach (Config config in _sectionConfigs)
            {
                var key = config.ElementKey;
                // The trailing dot keeps "Servers" from matching keys such as "ServersBackup.x",
                // while "Servers.0.Host" matches.
                if (key.StartsWith(configLetName + "."))
                {
                    matches.Add(config);
                }
            }

            // When no rows match, Set is not called and the current contents remain.
            if (matches.Count > 0)
            {
                configletObject.Set(matches);
            }
        }

        /// <summary>
        /// Save the current config section
        /// </summary>
        public void Save()
        {
            // Commit is reached only after every row has been written; an exception skips it and
            // the transaction is disposed.
            using (DbTransaction dbTransaction = _context.GetTransaction())
            {
                Save(dbTransaction);
                dbTransaction.Commit();
            }
        }

        /// <summary>
        /// This overload does not commit, so the caller can group several sections in one
        /// transaction.
        /// </summary>
        public void Save(DbTransaction transaction)
        {
            IsDirty = false;
            // Delete-then-write replaces the whole section, so keys no longer produced by any
            // property disappear.
            transaction.Delete<Config>(new GetConfigSection(_sectionName));
            var configs = new List<Config>();
            // Only properties marked with PropertySettingsAttribute or implementing the collection
            // interface are written.
            foreach (PropertyInfo property in GetProperties())
            {
                if (IsConfigletProperty(property))
                {
                    configs.AddRange(GetConfigletProperty(property));
                }
                else
                {
                    configs.Add(GetSimpleProperty(property));
                }
            }
            transaction.Write(configs);
        }

        /// <summary>
        /// Revert to saved values
        /// </summary>
        public void UndoChanges()
        {
            ConfigurationService.ReloadSection(this.GetType());
        }

        private IEnumerable<PropertyInfo> GetProperties()
        {
            return GetType().GetProperties().Where(IsConfigProperty);
        }

        private static bool IsConfigProperty(PropertyInfo info)
        {
            // The attribute lookup includes inherited declarations.
            return IsConfigletProperty(info) || info.GetCustomAttributes(typeof(PropertySettingsAttribute), true).Any();
        }

        /// <summary>
        /// Gets a config object ready for saving out to db
        /// </summary>
        /// <param name="fieldProperty"></param>
        /// <returns></returns>
        private Config GetSimpleProperty(PropertyInfo fieldProperty)
        {
            string constantName = fieldProperty.Name;
            object value = fieldProperty.GetValue(this, null);

            // Null values, and values whose conversion throws, are stored as an empty string.
            string stringValue = "";
            
            if (value != null)
            {
                // The converter is chosen by the runtime type of the value, not the declared
                // property type.
                TypeConverter converter = TypeDescriptor.GetConverter(value);
                try
                {
                    stringValue = converter.ConvertToString(null, CultureInfo.InvariantCulture, value);
                }
                catch (Exception)
                {
                }
            }
            // Each save gets new ids because the previous rows were deleted.
            return new Config { ElementKey = constantName, ElementValue = stringValue, Section = _sectionName, Id = Guid.NewGuid() };
        }

        /// <summary>
        /// Gets a configlets property ready for saving out to database
        /// </summary>
        /// <param name="configletProperty"></param>
        /// <returns></returns>
        private IEnumerable<Config> GetConfigletProperty(PropertyInfo configletProperty)
        {
            object value = configletProperty.GetValue(this, null);
            string propertyName = configletProperty.Name;
            IConfigletCollection configletObject = (IConfigletCollection)value;
            // The collection builds its own rows from the section and property name; the loader
            // matches them by a "Name." key prefix.
            return configletObject.GetConfigItems(_sectionName, propertyName);
        }

        private static bool IsConfigletProperty(PropertyInfo fieldProperty)
        {
            // GetInterface matches on the interface's simple name, so any interface named
            // IConfigletCollection qualifies, whatever its namespace.
            return null != fieldProperty.PropertyType.GetInterface(typeof(IConfigletCollection).Name);
        }

        private bool TryGetDbConfigSection()
        {
            _sectionConfigs = _context.GetConfigSection(_sectionName);
            // An empty section reports false, which skips all collection loading.
            if (_sectionConfigs.Count() == 0)
            {
                return false;
            }

            // Collection rows are excluded here; they are routed by key prefix in
            // InitializeConfigletProperty instead.
            foreach (var config in _sectionConfigs.Where(config => !config.IsConfiglet))
            {
                _sectionKeyValuePairs[config.ElementKey] = config.ElementValue;
            }

            return true;
        }

        /// <summary>
        /// Call this function inside property setters on derived classes (for section auto-save logic)
        /// </summary>
        public void OnPropertyChanged()
        {
            if (PropertyChanged != null)
            {
                // An empty property name follows the INotifyPropertyChanged convention for "all
                // properties changed".
                PropertyChanged(this, new PropertyChangedEventArgs(string.Empty));
            }
        }
    }
}
