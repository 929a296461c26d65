using System;

namespace Components.TableView.Model {

	/// <summary>
	/// A column of an <see cref="IReadOnlyTable"/>: its title and the type of its values.
	/// </summary>
	public class Column {

		public Column(string title) {
			Title = title;
		}

		public string Title { get; set; }

		/// <summary>
		/// Null when the values have no single type.
		/// </summary>
		public Type ValueType { get; set; }
	}
}
