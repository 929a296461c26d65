/*
 * Names the configuration section a class maps to. A class carries at most one, and subclasses do
 * not inherit it.
 */
using System;

namespace Services.Configuration {
	[AttributeUsage(AttributeTargets.Class, Inherited = false, AllowMultiple = false)]
	public class ConfigurationSectionAttribute : Attribute {
		public ConfigurationSectionAttribute(string sectionName) {
			SectionName = sectionName;
		}

		public string SectionName { get; private set; }
	}
}
