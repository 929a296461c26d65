using System.Collections.Generic;

namespace Components.TableView.Model {

	/// <summary>
	/// A row of an <see cref="IReadOnlyTable"/>: one <see cref="Cell"/> per column, in column
	/// order.
	/// </summary>
	public class Row {

		public Row() {
			Cells = new List<Cell>();
		}

		public Row(IEnumerable<Cell> cells) {
			Cells = new List<Cell>(cells);
		}

		public List<Cell> Cells { get; private set; }
	}
}
