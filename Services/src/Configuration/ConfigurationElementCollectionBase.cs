/*
 * Lets configuration collections use ConfigurationElementBase instead of ConfigurationElement: the
 * sealed overrides forward to typed abstract methods that subclasses implement.
 */
using System.Configuration;

namespace Services.Configuration {
	public abstract class ConfigurationElementCollectionBase : ConfigurationElementCollection {
		protected abstract ConfigurationElementBase CreateNewElementInstance();

		protected sealed override ConfigurationElement CreateNewElement() {
			return CreateNewElementInstance();
		}

		protected abstract object GetElementKey(ConfigurationElementBase element);

		protected sealed override object GetElementKey(ConfigurationElement element) {
			// The cast throws if the element is not a ConfigurationElementBase.
			return GetElementKey((ConfigurationElementBase)element);
		}
	}
	
	public abstract class ConfigurationElementBase : ConfigurationElement { }
}
