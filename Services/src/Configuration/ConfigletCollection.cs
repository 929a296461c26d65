/*
 * Converts between flat Config rows and typed configlets, and marks the owning section dirty when
 * the list is cleared or a contained item reports a change. Set groups rows by ConfigletId and
 * builds one configlet per group. It fills each configlet's properties through a reflection map,
 * which holds only properties carrying exactly one PropertySettingsAttribute, and converts values
 * from invariant-culture strings. GetConfigItems reverses this and yields one row per non-null
 * mapped property. The property map is a static field, so it is built once for each closed generic
 * type.
 */
using System.Collections.Generic;
using System.Collections;
using System.ComponentModel;
using System;
using System.Linq;
using System.Reflection;



namespace Services.Configuration
{
    /// <summary>
    /// Generic configlet collection
    /// </summary>
    public class ConfigletCollection<T> : List<T>, IConfigletCollection, INotifyPropertyChanged where T : IConfiglet, new()
    {


        /// <summary>
        ///     IConfiglet properties
        /// </summary>
        private static readonly Dictionary<string, PropertyInfo> _properties = GetProperties();

        /// <summary>
        ///     Get all IConfiglet properties and return the dictionary
        /// </summary>
        private static Dictionary<string, PropertyInfo> GetProperties()
        {
            // When T is PostChainPluginConfiglet, the map is read from PostChainPluginConfigletV2,
            // which is the type CreateConfiglet instantiates for that case.
            if (typeof(T) == typeof(PostChainPluginConfiglet))
            {
                return typeof(PostChainPluginConfigletV2).GetProperties().Where(p => ((p.GetCustomAttributes(typeof(PropertySettingsAttribute), false)).Length == 1)).ToDictionary(p => p.Name);
            }
            else
            {
                return typeof(T).GetProperties().Where(p => ((p.GetCustomAttributes(typeof(PropertySettingsAttribute), false)).Length == 1)).ToDictionary(p => p.Name); 
            }
        }

        /// <summary>
        /// Section whose IsDirty flag this collection sets; the constructor stores it as given.
        /// </summary>
        private readonly ConfigurationSection _section;

        public ConfigletCollection(ConfigurationSection section)
        {
            _section = section;
        }


        protected void SetDirty()
        {
            _section.IsDirty = true;
        }


        /// <summary>
        /// Hides List.Clear so that clearing marks the section dirty; a call made through a
        /// List&lt;T&gt; reference reaches the base method and skips this.
        /// </summary>
        public new void Clear()
        {
            base.Clear();
            SetDirty();
        }


        /// <summary>
        /// Subscribes to the item so that its later edits mark the section dirty; the add itself
        /// does not call SetDirty.
        /// </summary>
        public new void Add(T item)
        {
            base.Add(item);
            item.PropertyChanged += ItemOnPropertyChanged;
        }


        public void AddRange(IEnumerable<T> items)
        {
            foreach (var item in items)
            {
                Add(item);
            }
        }


        /// <summary>
        /// Unsubscribes only when the item was really in the list; a missing item returns false and
        /// leaves its handlers as they were.
        /// </summary>
        public new bool Remove(T item)
        {
            if (base.Remove(item))
            {
                item.PropertyChanged -= ItemOnPropertyChanged;
                return true;
            }
            return false;
        }


        private void ItemOnPropertyChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
        {
            SetDirty();
        }


        /// <summary>
        /// Translate the input Config items to Configlets and put them in the collection
        /// </summary>
        public virtual void Set(IEnumerable<Config> items)
        {
            // The Clear call marks the section dirty before anything is loaded. AddRange consumes
            // the grouping lazily, so if any group throws, the configlets added before it are
            // removed again by the catch.
            Clear();
            try
            {
                AddRange(items.GroupBy(i => i.ConfigletId)
                              .Select(i => CreateConfiglet(i)));
            }
            catch (Exception)
            {
                Clear();
            }
        }


        /// <summary>
        /// Create configlets.
        /// </summary>
        /// <returns>Configlet of type T</returns>
        protected static T CreateConfiglet(IEnumerable<Config> configGroup)
        {
            T configlet;

            if (typeof(T) == typeof(PostChainPluginConfiglet))
            {
                configlet = (T)(object)new PostChainPluginConfigletV2();
            }
            else
            {
                // default behavior
                configlet = new T();
            }

            // Each row sets one property. For example, ElementKey "group.section.Timeout" sets
            // Timeout. A name not in the map throws KeyNotFoundException, and Set catches it.
            foreach (Config config in configGroup)
            {
                // get the key from elementKey. the key is sectionGroup.sectionName.propertyName 
                // hence we split it and get the propertyName and go ahead and set the conf value to the property
                string propertyName = config.ElementKey.Split('.').Last();

                // get the property
                PropertyInfo key = _properties[propertyName];

                // get the type converter of the property type 
                var converter = TypeDescriptor.GetConverter(key.PropertyType);

                // convert from string to the property type
                object value = converter.ConvertFromString(null, System.Globalization.CultureInfo.InvariantCulture, config.ElementValue);

                // set the value to the property
                key.SetValue(configlet, value, null);
            }
            
            return configlet;
        }


        /// <summary>
        /// translate the configlets to db config items
        /// </summary>
        public IEnumerable<Config> GetConfigItems(string sectionName, string configurationPropertyName)
        {
            // This iterator runs only when enumerated. Each configlet gets one Guid, shared as
            // ConfigletId by all its rows so Set can regroup them, while each row also gets its
            // own Id.
            foreach (var item in this)
            {
                var id = Guid.NewGuid();

                foreach (var propertyInfo in _properties.Values)
                {
                    // The property named Key is never written out, so reading the rows back leaves
                    // it at its constructor value.
                    if (propertyInfo.Name == "Key")
                    {
                        continue;
                    }

                    var name = propertyInfo.Name;
                    var value = propertyInfo.GetValue(item, null);

                    // A null value yields no row, so that property keeps its default when the rows
                    // are loaded again.
                    if (value == null)
                    {
                        continue;
                    }

                    var stringValue = "";
                    var converter = TypeDescriptor.GetConverter(value);
                    // If conversion throws, the exception is discarded and the row is still
                    // yielded with an empty ElementValue.
                    try
                    {
                        // convert from object to string
                        stringValue = converter.ConvertToString(null, System.Globalization.CultureInfo.InvariantCulture, value);
                    }
                    catch (Exception e)
                    {
                        e.ToString();
                    }
                    yield return new Config
                    {
                        ElementKey = configurationPropertyName + "." + name,
                        ElementValue = stringValue,
                        ConfigletId = id,
                        Section = sectionName,
                        Id = Guid.NewGuid()
                    };
                }
            }
        }

        #region Notify

        /// <summary>
        /// Raised only when a caller invokes OnPropertyChanged; item changes reach the section
        /// through SetDirty, not through this event.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged(string propName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propName));
            }
        }
        #endregion


    }

}
