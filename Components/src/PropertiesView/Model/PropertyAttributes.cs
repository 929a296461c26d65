using System;

namespace Components.PropertiesView.Model {

	/// <summary>
	/// Property attributes.
	/// </summary>
	[Flags]
	public enum PropertyAttributes {
		/// <summary>
		/// No attribute.
		/// </summary>
		None = 0,

		/// <summary>
		/// Property was removed but we keep it for the history.
		/// </summary>
		Deleted = 1,

		/// <summary>
		/// Property isn't editable.
		/// </summary>
		Disabled = 2,

		// Other names callers use: a deleted property is shown read-only, any other is editable.
		ReadOnly = Deleted,
		Editable = None
	}
}
