/*
 * Declares an attribute that marks a class with one section name.
 */
using System;

namespace Zalvetor.LegacyPlugins.DynamicDialog {

	/// <summary>
	/// Subclasses do not inherit this mark, and a class can carry it only once.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, Inherited = false, AllowMultiple = false)]
	public class DynamicDialogSectionAttribute : Attribute {

		public DynamicDialogSectionAttribute(string name) {
			Name = name;
		}

		public string Name { get; set; }
	}
}
