using System.Collections.Generic;
namespace Components.TableView.Model {

	/// <summary>
	/// Table feature that's formed by <see cref="Column"/>s layed out according to
	/// the supplied <see cref="Row"/>s data.
	/// </summary>
	public interface IReadOnlyTable {

		/// <summary>
		/// Bunch of columns.
		/// </summary>
		IEnumerable<Column> Columns { get; }

		/// <summary>
		/// Bunch of rows.
		/// </summary>
		IEnumerable<Row> Rows { get; }
	}
}
