using System;
using System.Drawing;

namespace Components.TableView.Model {

	/// <summary>
	/// A column of an <see cref="IReadOnlyTable"/>: its title and the type of its values.
	/// </summary>
	public class Column {

		public Column(string title) {
			Title = title;
			Position = -1;
		}

		public string Title { get; set; }

		/// <summary>
		/// Null when the values have no single type.
		/// </summary>
		public Type ValueType { get; set; }

		public ColumnType Type { get; set; }

		public int Width { get; set; }

		/// <summary>
		/// Display order; -1 until a layout places the column.
		/// </summary>
		public int Position { get; set; }

		/// <summary>
		/// Name of the model field the column shows.
		/// </summary>
		public string DataMember { get; set; }

		public bool HideIfEmpty { get; set; }

		/// <summary>
		/// Colour of values that were inferred rather than read; empty for none.
		/// </summary>
		public Color InferredColor { get; set; }

		/// <summary>
		/// Shows each value of a multi-value field on a line of its own.
		/// </summary>
		public bool SplitMultiValue { get; set; }

		/// <summary>
		/// Turns a value into the text and image shown; null shows the cell's own text.
		/// </summary>
		public CellValueFormatterDelegate ValueFormatter { get; set; }

		/// <summary>
		/// Raised with the row whose button was clicked, for button columns.
		/// </summary>
		public event Action<Row> OnColumnButtonClicked;
	}
}
